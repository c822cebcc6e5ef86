/*
 * Stores a form's settings, meaning which attachment kinds it allows and requires, in the forms
 * table. It derives local file paths for its header, footer and attachment icons from its Id. Its
 * fields are fetched from the Field table by FormId. BeforeSave stamps CreatedAt and UpdatedAt,
 * which IsFreshEnough compares with the clock. BeforeDeletion removes the form's fields along with
 * it.
 */
using System;
using SQLite;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("forms")]
	[DataContract]
	public class Form : ActiveRecord.Mobile.ActiveModel<Form>
	{
		[PrimaryKey]
		[DataMember(Name = "id")]
		public string Id { get; set; }
		[DataMember(Name = "description")]
		public string Description{ get; set; }
		[DataMember(Name = "microphone_enabled")]
		public bool MicrophoneEnabled{ get; set; }
		[DataMember(Name = "gallery_enabled")]
		public bool GalleryEnabled{ get; set; }
		[DataMember(Name = "camera_enabled")]
		public bool CameraEnabled{ get; set; }
		[DataMember(Name = "geolocation_enabled")]
		public bool GeolocationEnabled{ get; set; }
		[DataMember(Name = "requires_at_least_one_photo")]
		public bool RequiresAtLeastOnePhoto{ get; set; }
		[DataMember(Name = "requires_at_least_one_sound")]
		public bool RequiresAtLeastOneSound{ get; set; }
		[DataMember(Name = "requires_geolocation")]
		public bool RequiresGeolocation{ get; set; }

		/// <summary>
		/// Each path joins a fixed prefix with the lower-cased Id, e.g. Id "AB1" gives
		/// form_header_ab1, which is passed to PathFromFileName. A null Id makes ToLower throw, and
		/// the same holds for every path property below.
		/// </summary>
		[Ignore]
		public string HeaderFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("form_header_{0}", Id.ToLower())); } }
		[Ignore]
		public string FooterFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("form_footer_{0}", Id.ToLower())); } }

		[Ignore]
		public string AttachmentGalleryFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("form_gallery_icon_{0}", Id.ToLower())); } }
		[Ignore]
		public string AttachmentCameraFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("form_camera_icon_{0}", Id.ToLower())); } }
		[Ignore]
		public string AttachmentMicrophoneFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("form_microphone_icon_{0}", Id.ToLower())); } }
		[Ignore]
		public string AttachmentGeolocationFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("form_geolocation_icon_{0}", Id.ToLower())); } }

		#region NoMapedProperties

		/// <summary>
		/// These are not read from JSON, so only BeforeSave sets them, yet they are still stored as
		/// columns.
		/// </summary>
		[IgnoreDataMember]
		public DateTime CreatedAt{ get; set; }
		[IgnoreDataMember]
		public DateTime UpdatedAt{ get; set; }
		#endregion

		#region Extras

		/// <summary>
		/// Each read runs a new query and materializes it into a fresh list, so changes to a
		/// returned list do not affect later reads.
		/// </summary>
		public IEnumerable<Field> Fields
		{
			get
			{
				return Field.Where(f => f.FormId == Id).ToList();
			}
		}

		/// <summary>
		/// Returns true when less than freshCondition has passed since the last save. E.g. a form
		/// saved 10 minutes ago checked against 1 hour gives true. A form that was never saved has
		/// UpdatedAt equal to DateTime.MinValue, so it is not fresh for any realistic span.
		/// </summary>
		public bool IsFreshEnough(TimeSpan freshCondition)
		{
			var now = DateTime.Now;
			var updatedAt = UpdatedAt;

			return now - updatedAt < freshCondition;
		}
		#endregion

		#region Extended

		protected override void BeforeSave()
		{
			var now = DateTime.Now;
			// CreatedAt is set only on the first save, while UpdatedAt moves forward on every
			// save.
			if(CreatedAt == default(DateTime))
			{
				CreatedAt = now;
			}
			UpdatedAt = now;
			base.BeforeSave();
		}

		protected override void BeforeDeletion()
		{
			base.BeforeDeletion();
			// Deletes the fields whose FormId matches, so no field rows are left pointing at the
			// removed form.
			Field.DeleteWhere(f => f.FormId == Id);
		}
		#endregion
	}
}
