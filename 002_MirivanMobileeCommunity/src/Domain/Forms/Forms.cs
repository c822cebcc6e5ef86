/*
 * Loads form definitions cache-first and submits or stores form responses as zip archives.
 * GetWithId accepts the stored form only if it is fresh enough; otherwise it asks the aggregator
 * and saves the returned form and fields. If that also fails, it falls back to any stored copy
 * regardless of age before surfacing the error. SendResponse lets a static hook add hidden fields,
 * builds and zips a ResponseArchive, and either uploads the zip or moves it into the offline
 * directory. Offline zips are named "timestamp*formId*title", and the three static ...WithZipName
 * helpers read those parts back.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using Mirivan.Mobile.eCommunity.Model.Client.Aggregator.ParsingSupport;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using Android.Gms.Gcm;

namespace Mirivan.Mobile.eCommunity.Domain.Forms
{
	public class Forms : IForms, IRepository<Form>
	{
		#region Class 

		public class Customize
		{
			public static Action<Dictionary<string, string>> AddHiddenFields;
		}

		#endregion

		#region Private

		readonly IECommunityClient _aggregator;

		/// <summary>
		/// Used both to write offline file names and to parse them back in
		/// GetFormDateTimeWithZipName, so both sides must keep this exact pattern.
		/// </summary>
		private const string DateTimeFormat = "dd-MM-yyyy HH:mm:ss";

		/// <summary>
		/// Replaces each character the platform reports as invalid in file names, and both
		/// directory separators, with '_', so "a/b" becomes "a_b" and cannot create a subfolder;
		/// null comes back as null.
		/// </summary>
		private static string ToFileNamePart(string value)
		{
			if (value == null)
				return value;
			var invalid = Path.GetInvalidFileNameChars();
			var chars = value.ToCharArray();
			for (int i = 0; i < chars.Length; i++) {
				if (Array.IndexOf(invalid, chars[i]) >= 0
					|| chars[i] == Path.DirectorySeparatorChar
					|| chars[i] == Path.AltDirectorySeparatorChar)
					chars[i] = '_';
			}
			return new string(chars);
		}

		#endregion

		#region Lifecycle

		public Forms (IECommunityClient aggregator)
        {
            _aggregator = aggregator.ThrowIfNull("aggregator");
        }
		#endregion
		#region Public interface

        public IObservable<Form> GetWithId(string formId, TimeSpan freshCondition, TimeSpan timeout = default(TimeSpan), System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            // The first Catch turns a cache miss or a stale cache entry into a network request
            // whose result is persisted before being emitted.
            return GetFromCacheWithIdAndValidateFreshness(formId, freshCondition)
                .Catch<Form, Exception>(_ =>
                    _aggregator.GetFormWithId(formId, ct, timeout)
                        .SelectMany(PersistFromResponseInCache))
                .Catch<Form, Exception>(ex => RecoverFromErrorElseRethrow(formId, ex));
        }

		public IObservable<CVWebClientProgressInformation> SendResponse(string formId,
            CVLocationCoordinate2D position,
            Dictionary<string, string> fieldsResponses,
            IEnumerable<string> attachmentsFilePaths, bool saveOffline, string titleFieldKey,
            TimeSpan timeout = default(TimeSpan), System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
		{
			// The hook mutates the caller's dictionary in place before archiving, so both the
			// offline and the online branch include the added fields.
			if(Customize.AddHiddenFields!=null){
				Customize.AddHiddenFields(fieldsResponses);
			}
			if(saveOffline){
				return ResponseArchive.Create(position, fieldsResponses, attachmentsFilePaths)
					.Zip()
					.SelectMany(zipPath => {
						// Indexing throws KeyNotFoundException when titleFieldKey is absent;
						// inside SelectMany this becomes an OnError on the returned observable.
						string name = DateTime.Now.ToString(DateTimeFormat) + "*" + ToFileNamePart(formId) + "*" + ToFileNamePart(fieldsResponses[titleFieldKey]);
						var dest = Path.Combine(MobileDirectory.AppOfflineFormsDirectory, name);
						Directory.CreateDirectory(Path.GetDirectoryName(dest));
						// File.Move throws if dest already exists, for example when two saves of
						// the same form and title fall within the same second.
						File.Move(zipPath, dest);
						return Observable.Return(
							new CVWebClientProgressInformation(){ IsFinish=true, StatusLocalizedDescription= "form_saved".Translate()}
						);
					});
			}
            // Online path: the zip path produced by Zip goes straight to the aggregator, which
            // reports progress.
            return ResponseArchive.Create(position, fieldsResponses, attachmentsFilePaths)
                .Zip()
                .SelectMany(zipPath => _aggregator.SendResponseToForm(formId, zipPath, ct, timeout, false));
		}
		/// <summary>
		/// Falls back to the current time when the name is null, lacks a first part, or does not
		/// match DateTimeFormat, because every exception is swallowed.
		/// </summary>
		public static DateTime GetFormDateTimeWithZipName(string zipfileName){
			DateTime d =DateTime.Now;
			try{
				d = DateTime.ParseExact(zipfileName.Split(new char[]{'*'})[0],DateTimeFormat  , new CultureInfo("en-US"));
			}catch( Exception ){
			}
			return d;
		}
		/// <summary>
		/// Returns "" when there is no second '*'-separated part.
		/// </summary>
		public static string GetFormIdWithZipName(string zipfileName){
			string val ="";
			try{
				val =zipfileName.Split(new char[]{'*'})[1];
			}catch( Exception ){
			}
			return val;
		}
		/// <summary>
		/// Returns "" when there is no third '*'-separated part.
		/// </summary>
		public static string GetFormNameWithZipName(string zipfileName){
			string val ="";
			try{
				val =zipfileName.Split(new char[]{'*'})[2];
			}catch( Exception ){
			}
			return val;
		}
		#endregion

		#region Errors Handling

		/// <summary>
		/// Turns a stale cached form into FormNotFreshEnoughException so that GetWithId's first
		/// Catch goes to the network.
		/// </summary>
		static IObservable<Form> GetFromCacheWithIdAndValidateFreshness(string formId, TimeSpan freshCondition)
        {
			CVLog.Debug("GetFromCacheWithIdAndValidateFreshness");
            return GetFromCacheWithId(formId)
                    .SelectMany(form => form.IsFreshEnough(freshCondition)
                        ? Observable.Return(form)
                        : Observable.Throw<Form>(new FormNotFreshEnoughException(formId, freshCondition))
                    );
        }

		static IObservable<Form> GetFromCacheWithId(string formId)
		{
			CVLog.Debug("GetFromCacheWithId");

			// Form.Find runs synchronously on each subscription, not when the observable is
			// created.
			return Observable.Create<Form>(o => {
				var form = Form.Find(formId);

				if (form == null) {
					CVLog.Debug("\tGetFromCacheWithId FormNotFoundInCacheException");
					o.OnError(new FormNotFoundInCacheException(formId)); 
				} else {
					CVLog.Debug("\tGetFromCacheWithId " + form.Id);
					o.OnNext(form); 
					o.OnCompleted(); 
				}

				return Disposable.Empty;
			});
		}

		/// <summary>
		/// Saves the form, then deletes all stored fields with that form's Id before saving the new
		/// ones, so fields dropped on the server do not linger locally.
		/// </summary>
		static IObservable<Form> PersistFromResponseInCache(FormResponse formResponse)
		{
			return Observable.Create<Form>(o => {
				if (formResponse != null) {
					var form = formResponse.Form;
					if (form != null)
						form.Save ();

					Field.DeleteWhere(f => f.FormId == form.Id);
					var fields = formResponse.Fields;
					if (fields != null)
						fields.ForEach(f => f.Save());

					o.OnNext (form);
					o.OnCompleted ();
				} else {
					o.OnError (new NullReferenceException ("Server returned a null Form."));
				}

				return Disposable.Empty;
			});
		}

		static IObservable<Form> RecoverFromErrorElseRethrow(string formId, Exception error)
        {
			CVLog.Debug ("RecoverFromErrorElseRethrow "+error.Message);
			// If the cache also misses, the original error (for example a network failure) is
			// rethrown rather than FormNotFoundInCacheException.
			return GetFromCacheWithId (formId).Catch (Observable.Throw<Form>(error));
		}

		#endregion
	}
}
