/*
 * Holds the app's theme and home-screen settings as one record that is both a SQLite row in the
 * app_resources table and a JSON object keyed by the DataMember names. Colors and font names are
 * kept as plain strings. Image paths are not stored; each read computes them from fixed file names
 * through CVAppResourcesUtil. Callers fetch the stored record with GetCurrentResources, which
 * queries through the ActiveModel base. Nothing here writes rows, so a record exists only after
 * other code has saved one.
 */
using System;
using SQLite;
using System.Runtime.Serialization;
using ActiveRecord.Mobile;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;


namespace Mirivan.Mobile.eCommunity
{
	[Table("app_resources")]
	[DataContract]
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	public class AppResources : ActiveModel<AppResources>
	{

		/// <summary>
		/// Marked obsolete with the error flag set, so any reference to it stops the build. Its
		/// body returns the first of up to 20 stored rows. When the table is empty or the query
		/// throws, it returns a blank new instance.
		/// </summary>
		[Obsolete("This singleton was simply Wrong™. Please retrieve an instance of AppResources using AppResources.GetCurrentResources(). If you call this in your View layer, you're Doing It Wrong™. Retrieve an IDesignViewModel instead, using the IoC container.", true)]
		public static AppResources Instance
		{
			get
			{
				try
				{
				    if (AppResources.Count() > 0)
				    {
				        return AppResources.All(0, 20).ToList().First();
				    }
				    else
				    {
				        return new AppResources();
				    }
				}
				catch (Exception)
				{
				    return new AppResources();
				}
			}
		}

		/// <summary>
		/// Returns the first of up to 20 stored rows, or null when the table holds none. Callers
		/// must therefore handle null, unlike Instance, which handed back a blank instance.
		/// </summary>
		public static AppResources GetCurrentResources()
		{
			AppResources appResources = null;
			// The Count check keeps the All query from running against an empty table.
			if (AppResources.Count() > 0) {
				appResources = AppResources.All(0, 20).FirstOrDefault();
			}
			return appResources;
		}

		/// <summary>
		/// Has no DataMember, so under the opt-in data contract JSON never fills the key. It stays
		/// 0 unless code sets it before saving.
		/// </summary>
		[PrimaryKey]
		public int Id {get;set;}

		/// <summary>
		/// The colors below are kept as the raw strings received; nothing in this class parses or
		/// checks their format.
		/// </summary>
		[DataMember (Name = "app_even_cell_background_color")]
		public string CompatAppEvenCellBackgroundColor { get; set; }

		[DataMember (Name = "app_odd_cell_background_color")]
		public string CompatAppOddCellBackgroundColor { get; set; }

		[DataMember (Name = "app_even_cell_text_color")]
		public string CompatAppEvenCellTextColor { get; set; }

		[DataMember (Name = "app_odd_cell_text_color")]
		public string CompatAppOddCellTextColor { get; set; }

		[DataMember (Name = "app_background_color")]
		public string AppBackgroungColor { get; set; }

		[DataMember (Name = "home_carousel_text_color")]
		public string HomeCarouselTextColor { get; set; }

		[DataMember (Name = "home_carousel_background_color")]
		public string HomeCarouselBackgroundColor { get; set; }

		[DataMember (Name = "home_carousel_bubble_foreground_color")]
		public string HomeCarouselBubbleForegroundColor { get; set; }

		[DataMember (Name = "home_carousel_bubble_background_color")]
		public string HomeCarouselBubbleBackgroundColor { get; set; }

		[DataMember (Name = "list_even_cell_background_color")]
		public string ListEvenCellBackgroundColor { get; set; }

		[DataMember (Name = "list_odd_cell_background_color")]
		public string ListOddCellBackgroundColor { get; set; }

		[DataMember (Name = "list_even_cell_text_color")]
		public string ListEvenCellTextColor { get; set; }

		[DataMember (Name = "list_odd_cell_text_color")]
		public string ListOddCellTextColor { get; set; }

		[DataMember (Name = "list_background_color")]
		public string ListBackgroundColor { get; set; }

		[DataMember (Name = "filter_background_color")]
		public string FilterBackgroundColor { get; set; }

		[DataMember (Name = "filter_header_text_color")]
		public string FilterHeaderTextColor { get; set; }

		[DataMember (Name = "filter_section_background_color")]
		public string FilterSectionBackgroundColor { get; set; }

		[DataMember (Name = "filter_section_text_color")]
		public string FilterSectionTextColor { get; set; }

		[DataMember (Name = "filter_options_text_color")]
		public string FilterOptionsTextColor { get; set; }

		[DataMember (Name = "filter_buttons_text_color")]
		public string FilterButtonsTextColor { get; set; }

		[DataMember (Name = "filter_buttons_background_color")]
		public string FilterButtonsBackgroundColor { get; set; }

		[DataMember (Name = "item_more_info_button_background_color")]
		public string ItemMoreInfoButtonBackgroundColor { get; set; }

		[DataMember (Name = "item_more_info_button_text_color")]
		public string ItemMoreInfoButtonTextColor { get; set; }

		[DataMember (Name = "item_actions_separator_color")]
		public string ItemActionsSeparatorColor { get; set; }

		[DataMember (Name = "item_actions_background_color")]
		public string ItemActionsBackgroundColor { get; set; }

		[DataMember (Name = "item_actions_text_color")]
		public string ItemActionsTextColor { get; set; }

		[DataMember (Name = "item_actions_image_color")]
		public string ItemActionsImageColor { get; set; }

		[DataMember (Name = "menu_background_color")]
		public string MenuBackgroundColor { get; set; }

		[DataMember (Name = "menu_even_cell_background_color")]
		public string MenuEvenCellBackgroundColor { get; set; }

		[DataMember (Name = "menu_even_cell_text_color")]
		public string MenuEvenCellTextColor { get; set; }

		[DataMember (Name = "menu_odd_cell_background_color")]
		public string MenuOddCellBackgroundColor { get; set; }

		[DataMember (Name = "menu_odd_cell_text_color")]
		public string MenuOddCellTextColor { get; set; }

		[DataMember (Name = "app_font_name")]
		public string AppFontName { get; set; }

		/// <summary>
		/// Each read calls CVAppResourcesUtil.PathFromFileName with a fixed name, so the value
		/// follows whatever that helper returns at the time and is not kept on the record.
		/// </summary>
		[IgnoreDataMember]
		public string AppFilterSelectedFilePath { get { return CVAppResourcesUtil.PathFromFileName ("app_filter_selected.png"); } }

		[IgnoreDataMember]
		public string AppFilterUnselectedFilePath { get { return CVAppResourcesUtil.PathFromFileName ("app_filter_unselected.png"); } }

		[IgnoreDataMember]
		public string AppCellDistanceBackgroundFilePath { get { return CVAppResourcesUtil.PathFromFileName ("app_cell_distance_background.png"); } }


		[DataMember (Name = "home_news_service_id")]
		public string HomeNewsServiceId { get; set; }

		/// <summary>
		/// Enum and numeric settings keep their defaults when the JSON omits them; for example,
		/// HomeMosaicColumns becomes 0 and HomeMosaicRatio becomes 0.0.
		/// </summary>
		[DataMember (Name = "home_display_mode")]
		public DisplayMode HomeDisplayMode { get; set; }

		[DataMember (Name = "home_mosaic_columns")]
		public int HomeMosaicColumns { get; set; }

		[DataMember (Name = "home_mosaic_ratio")]
		public double HomeMosaicRatio { get; set; }

		[DataMember (Name = "home_header_link")]
		public string HomeHeaderLink { get; set; }

		[DataMember (Name = "home_footer_link")]
		public string HomeFooterLink { get; set; }

		[DataMember (Name = "analytics_id")]
		public string AnalyticsId { get; set; }

		[DataMember (Name = "insights_id")]
		public string InsightsId { get; set; }

		/// <summary>
		/// These pass names without an extension, unlike the .png names above, and return whatever
		/// path the helper builds for the bare name.
		/// </summary>
		public string HomeHeaderFileFormat { get { return CVAppResourcesUtil.PathFromFileName ("home_header"); } }
		public string HomeFooterFileFormat { get { return CVAppResourcesUtil.PathFromFileName ("home_footer"); } }
		public string HomeLeftMenuHeaderFileFormat { get { return CVAppResourcesUtil.PathFromFileName ("home_left_menu_header"); } }

		[DataMember (Name = "navigation_bar_background_color")]
		public string NavigationBarBackgroundColor { get; set; }

		[DataMember (Name = "navigation_bar_text_color")]
		public string NavigationBarTextColor { get; set; }

		/// <summary>
		/// Nullable, so a reply without server_date leaves it null rather than 0.
		/// </summary>
		[DataMember (Name = "server_date")]
		public long? ServerDate { get; set; }

		[DataMember (Name = "font")]
		public string Font { get; set; }

		/// <summary>
		/// Has no DataMember, so JSON never sets it; any value comes from code that assigns it
		/// before saving.
		/// </summary>
		public DateTime UpdatedAt { get; set; }

	}
}
