/*
 * Describes a form response as serializable data (an optional position plus field values) together
 * with attachment file paths, and packs it all into one zip. Create turns the raw field dictionary
 * into FieldResponse items, drops blank attachment paths, and keeps the position only if both
 * coordinates are valid. Zip writes the payload as JSON into a new temporary folder and appends
 * that file to the attachment paths. It then hands the list to CVZipHelper.MakeZipAsync and emits
 * the zip path. The Zip observable is published and ref-counted, so simultaneous subscribers share
 * one run; disposing the last subscription cancels the zip task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading;
using Mirivan.Mobile.Toolkit;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Mirivan.Mobile.eCommunity.Model.Client.Aggregator.ParsingSupport
{
	[DataContract]
	public class Position
	{
		private Position (double latitude, double longitude)
		{
			// Only reached through CreateIfValid after both checks pass, so these throws act as
			// guards.
			Latitude = latitude.ThrowIfInvalidLatitude();
			Longitude = longitude.ThrowIfInvalidLongitude();
		}

		[DataMember (Name="latitude")]
		public double Latitude { get; private set; }

		[DataMember (Name="longitude")]
		public double Longitude { get; private set; }

		/// <summary>
		/// Returns null instead of throwing; ResponsePayload accepts a null position, which is then
		/// serialized as null.
		/// </summary>
		public static Position CreateIfValid (double latitude, double longitude)
		{
			return latitude.IsValidLatitude() && longitude.IsValidLongitude ()
				? new Position (latitude, longitude)
				: null;
		}
	}

	[DataContract]
	public class FieldResponse
	{
		public FieldResponse (string fieldId, string value)
		{
			FieldId = fieldId.ThrowIfNullOrWhiteSpace ("fieldId");
			// An empty value is allowed, but a null dictionary value makes Create throw.
			Value = value.ThrowIfNull ("value");
		}

		[DataMember (Name="field_id")]
		public string FieldId { get; private set; }

		[DataMember (Name="value")]
		public string Value { get; private set; }
	}

	[DataContract]
	public class ResponsePayload
	{
		public ResponsePayload (Position position, IReadOnlyList<FieldResponse> fieldResponses)
		{
			Position = position;
			FieldResponses = fieldResponses.ThrowIfNull ("fieldResponses");
		}

		[DataMember (Name="position")]
		public Position Position { get; private set; }

		[DataMember (Name="field_responses")]
		public IReadOnlyList<FieldResponse> FieldResponses { get; private set; }
	}

	public class Attachment
	{
		public Attachment (string filePath)
		{
			FilePath = filePath.ThrowIfNullOrWhiteSpace ("filePath");
		}

		public string FilePath { get; private set; }

		#region Overridings

		/// <summary>
		/// Two attachments are equal when their FilePath strings match exactly and both are exactly
		/// Attachment; List.Remove in RemoveAttachment relies on this.
		/// </summary>
		public override bool Equals (object obj)
		{
			if(obj is null) {
				return false;
			}
			if(this == obj) {
				return true;
			}
			if (obj.GetType () != typeof(Attachment)) {
				return false;
			}

			var otherAttachment = (Attachment) obj;
			return FilePath == otherAttachment.FilePath;
		}
		public override int GetHashCode ()
		{
			// Hashes the same string that Equals compares, keeping the two consistent.
			return FilePath == null ? 0 : FilePath.GetHashCode ();
		}

		#endregion
	}

	public class ResponseArchive
	{
		#region Private

		const string ResponsePayloadFileName = "response.json";

		/// <summary>
		/// Duplicates are allowed; Remove takes out only the first equal entry.
		/// </summary>
		readonly List<Attachment> _attachments = new List<Attachment> ();

		#endregion

		#region Clases lifecycle

		ResponseArchive (ResponsePayload response)
		{
			Response = response.ThrowIfNull ("response");
		}

		#endregion

		#region Public properties

		public ResponsePayload Response {
			get ;
			private set ;
		}

		public IReadOnlyList<Attachment> Attachments {
			get {
				// A read-only wrapper over the live list, so it reflects later adds and removes.
				return _attachments.AsReadOnly ();
			}
		}

		#endregion

		#region Public interface

		public static ResponseArchive Create (
			CVLocationCoordinate2D position,
			IReadOnlyDictionary<string, string> rawFieldsResponses,
			IEnumerable<string> attachmentsFilePaths)
		{
			var fieldsResponses = rawFieldsResponses
				.Select (kvp => new FieldResponse (kvp.Key, kvp.Value))
				.ToList ();
			// Lazy sequence; it is enumerated once, by AddRange inside AddAttachments below.
			var attachments = attachmentsFilePaths
				.Where (filePath => !string.IsNullOrWhiteSpace (filePath))
				.Select(filePath => new Attachment(filePath));


			var response = new ResponseArchive (
				new ResponsePayload (
					Position.CreateIfValid (position.Latitude, position.Longitude),
					fieldsResponses)
			);
			response.AddAttachments (attachments);

			return response;
		}

		public void AddAttachment (string filePath)
		{
			_attachments.Add (new Attachment (filePath));
		}

		public void AddAttachments (IEnumerable<Attachment> attachments)
		{
			attachments.ThrowIfNull ("attachments");
			_attachments.AddRange (attachments);
		}

		public bool RemoveAttachment (Attachment attachment)
		{
			attachment.ThrowIfNull ("attachment");
			return _attachments.Remove (attachment);
		}

		public bool RemoveAttachment (string filePath)
		{
			filePath.ThrowIfNullOrWhiteSpace ("filePath");

			var attachmentToRemove = _attachments.FirstOrDefault (a => a.FilePath == filePath);
			// Short-circuits to false when no attachment has that path.
			return attachmentToRemove != null && RemoveAttachment (attachmentToRemove);
		}

		public void RemoveAllAttachments ()
		{
			_attachments.Clear ();
		}

		public IObservable<string> Zip ()
		{
			return Observable.Create<string> (o => {

				// Each underlying run gets its own token source; disposing it cancels an in-flight
				// MakeZipAsync.
				var cancelationTokenSource = new CancellationTokenSource ();
				CancellationToken token = cancelationTokenSource.Token;
				var cancelToken = Disposable.Create (cancelationTokenSource.Cancel);

				IDisposable d = SaveResponseJSON ()
					.Select (jsonPath => {
						var paths = _attachments
							.Select (a => a.FilePath)
							.ToList ();
						// The JSON file is always the last entry in the paths passed to the zip
						// helper.
						paths.Add (jsonPath);
						return paths;
					})
					.SelectMany (paths => CVZipHelper.MakeZipAsync (paths, token).ToObservable ())
					.Subscribe (o);

				return () => {
					d.Dispose ();
					cancelToken.Dispose();
				};
			})
			.Publish ()
			.RefCount ();
		}

		#endregion

		IObservable<string> SaveResponseJSON ()
		{
			return Observable.Create<string> (o => {

				try {
					// A GUID folder per call keeps simultaneous archives from overwriting each
					// other's response.json.
					var path = Path.Combine (MobileDirectory.AppTemporaryDirectory, Guid.NewGuid ().ToString (), ResponsePayloadFileName);
					Directory.CreateDirectory (Path.GetDirectoryName (path));

					var json = JsonConvert.SerializeObject (Response, Formatting.None);

					File.WriteAllText (path, json, Encoding.UTF8);
					o.OnNext (path);

					o.OnCompleted ();
				}
				catch (Exception e) {
					// IO and serialization failures reach subscribers as OnError instead of being
					// thrown from Subscribe.
					o.OnError (e);
				}

				return Disposable.Empty;
			});
		}
	}
}
