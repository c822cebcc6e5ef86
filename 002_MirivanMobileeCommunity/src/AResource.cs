/*
 * App-wide configuration grouped into nested static classes: resource ids for layouts, views,
 * drawables and animations, plus colours, fonts, map zoom limits and string keys. Most fields are
 * public static and not readonly, so any code can reassign them; the values written here are only
 * their starting defaults. The const strings in Contract and Preferences are the exception and are
 * fixed when compiled.
 */
using System;

using Android.Graphics;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{

	public static class AResource
	{

		public static class Database
		{
			public static bool UseSeed = false;
		}

		public static class Layout
		{
			public static int FragmentSingleListview = Resource.Layout.fragment_single_listview;
			public static int ActivitySingleFragment = Resource.Layout.activity_singlefragment;
			public static int FragmentWebview = Resource.Layout.fragment_webview;
		}

		public static class Color
		{
			public static CVColor SplaschscreenBackground = CVColor.BlackColor;	
			public static CVColor SearchViewTextColor = CVColor.WhiteColor;
			public static CVColor SearchViewBackgroundColor = CVColor.BlackColor;
			public static CVColor ActionBarIconsColor = CVColor.BlackColor;
			public static CVColor TutorialPagerIndicatorBackgroundColor = CVColor.BlackColor;
			public static CVColor TutorialPagerIndicatorForegroundColor = CVColor.WhiteColor;
			/// <summary>
			/// Starts as null, so any reader must cope with there being no colour array.
			/// </summary>
			public static CVColor[] SwipeRefreshColors = null;
			/// <summary>
			/// Built from four explicit component values instead of one of the preset CVColor
			/// instances.
			/// </summary>
			public static CVColor QRCodeActionBarColor = new CVColor(100, 100, 100, 255);
			public static CVColor MarkerDefaultFillColor = CVColor.WhiteColor;
			public static CVColor MarkerDefaultStrokeColor = CVColor.BlackColor;
			public static CVColor MarkerDefaultTextColor = CVColor.BlackColor;
		}

		public static class Id
		{
			public static int Listview = Resource.Id.listview;
			public static int FragmentContainer = Resource.Id.fragment_container;
			public static int StatusTextView = Resource.Id.status_textview;
		}

		public static class Drawable
		{
			/// <summary>
			/// Android resource ids are positive, so -1 cannot name a real drawable and marks these
			/// two as unset until they are reassigned.
			/// </summary>
			public static int Splashscreen = -1;
			public static int Credits = -1;
			public static int Placeholder = global::Mirivan.Mobile.eCommunity.Resource.Drawable.ic_launcher;
			public static int IcMenuList = Resource.Drawable.ic_menu_list;
			public static int IcMenuMap = Resource.Drawable.ic_menu_map;
			public static int IcMenuRefine = Resource.Drawable.ic_menu_refine;
			public static int IcNavigationDrawer = Resource.Drawable.ic_navigation_drawer;
			public static int IcMenuRoute = Resource.Drawable.ic_route;
		}

		public static class Animation
		{

			public static int Enter = Resource.Animation.abc_fade_in;
			public static int Exit = Resource.Animation.abc_fade_out;

		}

		public static class Gcm
		{
			/// <summary>
			/// Stays null unless assigned, so code reading it must handle a missing sender id.
			/// </summary>
			public static string SenderId = null;
		}

		public static class Fonts
		{
			/// <summary>
			/// All four typefaces start as null, so readers must handle a font that was never
			/// assigned.
			/// </summary>
			public static Typeface DefaultFont = null;
			public static Typeface DefaultFontBold = null;
			public static Typeface DefaultFontItalic = null;
			public static Typeface DefaultFontItalicBold = null;
		}

		public static class Map
		{
			/// <summary>
			/// Zoom level used when the map shows a single item; MinZoom and MaxZoom bound the
			/// allowed range, from 0 to 1000.
			/// </summary>
			public static int ZoomForSingleItem = 15;
			public static int MaxZoom = 1000;
			public static int MinZoom = 0;
			public static Boolean UseCustomMapTiles = false;
		}

		public static class Contract
		{
			/// <summary>
			/// Being const, these strings are copied into every assembly that uses them, so
			/// changing one means rebuilding those callers too.
			/// </summary>
			public const string FragmentItemsContractBaseAdapter = "itemsbaseadapter";
			public const string FragmentServicesContractBaseAdapter = "servicesbaseadapter";
			public const string FragmentFilterContractBaseAdapter = "filterbaseadapter";
			public const string FragmentStepsContractBaseAdapter = "stepsbaseadapter";
			public const string FragmentGameActionsContractBaseAdapter = "gameactionsbaseadapter";
			public const string FragmentItemsMapContractBaseMarkerGenerator = "itemsmapbasemarkergenerator";
			public const string FragmentFavouritesContractBaseAdapter = "favouritesbaseadapater";
		}

		public static class Preferences
		{
			/// <summary>
			/// Being const, these preference key strings are also copied into every caller at
			/// compile time.
			/// </summary>
			public const string LanguageCodeKey = "language_code_key";
			public const string PreloadCodeKey = "preload_code_key";
			public const string EmptyCacheCodeKey = "emptycache_code_key";
			public const string DelayCodeKey = "delay_code_key";
		}

		public static class Router
		{
			/// <summary>
			/// Unset by default and therefore null until some code stores a Type here.
			/// </summary>
			public static Type StarterActivityType;
		}

	}

}
