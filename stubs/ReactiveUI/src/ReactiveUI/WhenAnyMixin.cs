// Stand-in for ReactiveUI's WhenAnyValue and ObservableForProperty (ReactiveUI 6): observe a property path of an object.
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Reflection;

namespace ReactiveUI
{
	/// <summary>
	/// Carries only Sender and Value. ReactiveUI's IObservedChange also carries the Expression of
	/// the observed property.
	/// </summary>
	public interface IObservedChange<out TSender, out TValue>
	{
		TSender Sender { get; }
		TValue Value { get; }
	}

	class ObservedChange<TSender, TValue> : IObservedChange<TSender, TValue>
	{
		public TSender Sender { get; set; }
		public TValue Value { get; set; }
	}

	public static class WhenAnyMixin
	{
		// Emits the current value at once, then again on each change, following every object of the path.
		public static IObservable<TRet> WhenAnyValue<TSender, TRet> (this TSender This, Expression<Func<TSender, TRet>> property)
		{
			return PropertyPath.Observe (This, PropertyPath.Members (property), 0, true, false).Select (v => (TRet)v);
		}

		public static IObservable<TRet> WhenAnyValue<TSender, T1, T2, TRet> (this TSender This, Expression<Func<TSender, T1>> property1, Expression<Func<TSender, T2>> property2, Func<T1, T2, TRet> selector)
		{
			return This.WhenAnyValue (property1).CombineLatest (This.WhenAnyValue (property2), selector);
		}

		// Emits on each later change (before it when beforeChange), and the current value first unless skipInitial.
		public static IObservable<IObservedChange<TSender, TValue>> ObservableForProperty<TSender, TValue> (this TSender This, Expression<Func<TSender, TValue>> property, bool beforeChange = false, bool skipInitial = true)
		{
			return PropertyPath.Observe (This, PropertyPath.Members (property), 0, !skipInitial, beforeChange)
				.Select (v => (IObservedChange<TSender, TValue>)new ObservedChange<TSender, TValue> { Sender = This, Value = (TValue)v });
		}

		public static IObservable<TRet> ObservableForProperty<TSender, TValue, TRet> (this TSender This, Expression<Func<TSender, TValue>> property, Func<TValue, TRet> selector, bool beforeChange = false)
		{
			return This.ObservableForProperty (property, beforeChange).Select (change => selector (change.Value));
		}
	}

	static class PropertyPath
	{
		// The members of x => x.A.B, outermost first.
		public static MemberInfo[] Members (LambdaExpression expression)
		{
			var body = expression.Body;
			while (body.NodeType == ExpressionType.Convert)
				body = ((UnaryExpression)body).Operand;
			var members = new System.Collections.Generic.List<MemberInfo> ();
			while (body is MemberExpression member) {
				members.Insert (0, member.Member);
				body = member.Expression;
			}
			if (!(body is ParameterExpression) || members.Count == 0)
				throw new NotSupportedException ("Only property paths like x => x.A.B are supported: " + expression);
			return members.ToArray ();
		}

		public static object Get (MemberInfo member, object source)
		{
			return member is PropertyInfo p ? p.GetValue (source) : ((FieldInfo)member).GetValue (source);
		}

		/// <summary>
		/// A value of another type is converted with Convert.ChangeType. ReactiveUI's BindTo
		/// instead converts through a registered IBindingTypeConverter, so a conversion that works
		/// there may throw here, and one that throws there may work here.
		/// </summary>
		public static void Set (object target, MemberInfo[] members, object value)
		{
			for (int i = 0; i < members.Length - 1 && target != null; i++)
				target = Get (members [i], target);
			if (target == null)
				return;
			var last = members [members.Length - 1];
			var type = last is PropertyInfo p ? p.PropertyType : ((FieldInfo)last).FieldType;
			if (value != null && !type.IsInstanceOfType (value))
				value = Convert.ChangeType (value, Nullable.GetUnderlyingType (type) ?? type);
			if (last is PropertyInfo prop)
				prop.SetValue (target, value);
			else
				((FieldInfo)last).SetValue (target, value);
		}

		// The value at members[index..] of source. A null object inside the path yields nothing until
		// it is replaced; the leaf's current value is emitted first when emitInitial.
		public static IObservable<object> Observe (object source, MemberInfo[] members, int index, bool emitInitial, bool beforeChange)
		{
			var member = members [index];
			var leaf = index == members.Length - 1;
			var values = Observable.Create<object> (o => {
				Func<string, bool> matches = name => string.IsNullOrEmpty (name) || name == member.Name;
				Action disconnect = () => { };
				if (leaf && beforeChange && source is INotifyPropertyChanging changing) {
					PropertyChangingEventHandler h = (s, e) => { if (matches (e.PropertyName)) o.OnNext (Get (member, source)); };
					changing.PropertyChanging += h;
					disconnect = () => changing.PropertyChanging -= h;
				} else if (source is INotifyPropertyChanged changed) {
					PropertyChangedEventHandler h = (s, e) => { if (matches (e.PropertyName)) o.OnNext (Get (member, source)); };
					changed.PropertyChanged += h;
					disconnect = () => changed.PropertyChanged -= h;
				}
				if (emitInitial || !leaf)
					o.OnNext (Get (member, source));
				return disconnect;
			});
			if (leaf)
				return values;
			return values.Select ((v, n) => v == null ? Observable.Empty<object> () : Observe (v, members, index + 1, emitInitial || n > 0, beforeChange)).Switch ();
		}
	}
}
