/*
 * Gives fragments a lifecycle-bound home for Rx subscriptions, plus app-wide styling hooks.
 * _subscribers is created in OnCreate and disposed and nulled in OnDestroy. Each OnResume builds a
 * fresh _bindings group from SetupBindings and adds it to _subscribers. OnPause disposes that
 * group and removes it, so bindings live only while the fragment is resumed. RegisterDisposable
 * adds to the same _subscribers group, which TearDownBindings disposes and replaces with an empty
 * one. Static delegates in Customize let the app set the background colour and adjust the options
 * menu without subclassing.
 */
using System;
using Android.OS;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Graphics;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Views.InputMethods;
using Android.Content;
using Mirivan;
using Android.Support.V4.App;
using Android.Widget;

namespace Mirivan.Mobile.Toolkit
{
    /// <summary>
    /// Base fragment that collects the subscriptions returned by SetupBindings while resumed and
    /// disposes them on pause.
    /// </summary>
    public abstract class BaseFragment : Fragment
    {
        /// <summary>
        /// Lives from OnCreate to OnDestroy and holds both the current bindings group and anything
        /// passed to RegisterDisposable.
        /// </summary>
        private CompositeDisposable _subscribers;
        /// <summary>
        /// Non-null only between OnResume and OnPause.
        /// </summary>
        private CompositeDisposable _bindings;

        /// <summary>
        /// Static hooks shared by every fragment; the two used here, background colour and menu,
        /// are skipped when null.
        /// </summary>
        public class Customize
        {
            public static Func<Fragment,Color> ConfigureBackgroundColor;
            public static Func<Color,Color> ConfigureBackgroundColorWithColor;
            public static Func<Color,Color> ConfigureTextColor;
            public static Action<TextView> ConfigureTextView;
            public static Action<TextView> ConfigureInvertTextView;
            public static Func<bool> ConfigureShouldDisplayImage;
            public static Func<string,string> ConfigureHtmlContent;
			public static Action<BaseFragment,IMenu> AfterOnCreateMenu;
		}

		public override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

			_subscribers = new CompositeDisposable();
        }

        public override void OnResume()
        {
            base.OnResume();

			// Bindings are added on every resume and disposed again in OnPause.
			_bindings = new CompositeDisposable(SetupBindings().ToList());
			// ToList above runs SetupBindings once, so each returned subscription is created
			// exactly once per resume.
			_subscribers.Add(_bindings);

			if(BaseFragment.Customize.ConfigureBackgroundColor != null)
			{
				// The colour is recomputed and reapplied on every resume, so the hook may return a
				// different colour over time.
				this.View.SetBackgroundColor(BaseFragment.Customize.ConfigureBackgroundColor(this));
			}
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu (menu, inflater);

			if(BaseFragment.Customize.AfterOnCreateMenu != null)
			{
				BaseFragment.Customize.AfterOnCreateMenu(this,menu);
			}
		}

        public override void OnPause()
        {
            base.OnPause();

            if(_bindings != null)
            {
                // Disposing the group ends every binding, and removing it stops _subscribers from
                // keeping disposed groups across resumes.
                _bindings.Dispose();
                if(_subscribers != null)
                {
                    _subscribers.Remove(_bindings);
                }
                _bindings = null;
            }
        }

        /// <summary>
        /// Valid only between OnCreate and OnDestroy; outside that span _subscribers is null.
        /// </summary>
        public void RegisterDisposable(System.IDisposable d)
        {
            _subscribers.Add(d);
        }

		/// <summary>
		/// Disposes everything registered so far, including the current bindings, but leaves an
		/// empty group so later registrations still work; OnPause then finds _bindings already
		/// disposed.
		/// </summary>
		protected void TearDownBindings()
		{
			if(_subscribers != null)
			{
				_subscribers.Dispose();

				_subscribers = new CompositeDisposable();
			}
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();

			if(_subscribers != null)
			{
				_subscribers.Dispose ();

				_subscribers = null;
			}
		}

        /// <summary>
        /// Override to return subscriptions that should run only while resumed; the default yields
        /// none.
        /// </summary>
        protected virtual IEnumerable<IDisposable> SetupBindings()
        {
            return Enumerable.Empty<IDisposable>();
        }


    }

}
