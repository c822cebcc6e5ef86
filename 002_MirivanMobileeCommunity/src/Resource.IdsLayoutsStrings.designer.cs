#pragma warning disable 1591

namespace Mirivan.Mobile.eCommunity {
	public partial class Resource {
		
		public partial class Color {
			
			public static int abc_background_cache_hint_selector_material_dark;
			public static int abc_background_cache_hint_selector_material_light;
			public static int abc_input_method_navigation_guard;
			public static int abc_primary_text_disable_only_material_dark;
			public static int abc_primary_text_disable_only_material_light;
			public static int abc_primary_text_material_dark;
			public static int abc_primary_text_material_light;
			public static int abc_search_url_text;
			public static int abc_search_url_text_normal;
			public static int abc_search_url_text_pressed;
			public static int abc_search_url_text_selected;
			public static int abc_secondary_text_material_dark;
			public static int abc_secondary_text_material_light;
			public static int accent_material_dark;
			public static int accent_material_light;
			public static int background_floating_material_dark;
			public static int background_floating_material_light;
			public static int background_material_dark;
			public static int background_material_light;
			public static int blue;
			public static int bright_foreground_disabled_material_dark;
			public static int bright_foreground_disabled_material_light;
			public static int bright_foreground_inverse_material_dark;
			public static int bright_foreground_inverse_material_light;
			public static int bright_foreground_material_dark;
			public static int bright_foreground_material_light;
			public static int button_material_dark;
			public static int button_material_light;
			public static int cardview_dark_background;
			public static int cardview_light_background;
			public static int cardview_shadow_end_color;
			public static int cardview_shadow_start_color;
			public static int colorAccent;
			public static int colorPrimary;
			public static int colorPrimaryDark;
			public static int common_action_bar_splitter;
			public static int common_signin_btn_dark_text_default;
			public static int common_signin_btn_dark_text_disabled;
			public static int common_signin_btn_dark_text_focused;
			public static int common_signin_btn_dark_text_pressed;
			public static int common_signin_btn_default_background;
			public static int common_signin_btn_light_text_default;
			public static int common_signin_btn_light_text_disabled;
			public static int common_signin_btn_light_text_focused;
			public static int common_signin_btn_light_text_pressed;
			public static int common_signin_btn_text_dark;
			public static int common_signin_btn_text_light;
			public static int dark_blue;
			public static int design_fab_shadow_end_color;
			public static int design_fab_shadow_mid_color;
			public static int design_fab_shadow_start_color;
			public static int design_fab_stroke_end_inner_color;
			public static int design_fab_stroke_end_outer_color;
			public static int design_fab_stroke_top_inner_color;
			public static int design_fab_stroke_top_outer_color;
			public static int design_snackbar_background_color;
			public static int design_textinput_error_color;
			public static int dim_foreground_disabled_material_dark;
			public static int dim_foreground_disabled_material_light;
			public static int dim_foreground_material_dark;
			public static int dim_foreground_material_light;
			public static int faint_blue;
			public static int foreground_material_dark;
			public static int foreground_material_light;
			public static int grey;
			public static int highlighted_text_material_dark;
			public static int highlighted_text_material_light;
			public static int hint_foreground_material_dark;
			public static int hint_foreground_material_light;
			public static int light_blue;
			public static int material_blue_grey_800;
			public static int material_blue_grey_900;
			public static int material_blue_grey_950;
			public static int material_deep_teal_200;
			public static int material_deep_teal_500;
			public static int material_grey_100;
			public static int material_grey_300;
			public static int material_grey_50;
			public static int material_grey_600;
			public static int material_grey_800;
			public static int material_grey_850;
			public static int material_grey_900;
			public static int primary_dark_material_dark;
			public static int primary_dark_material_light;
			public static int primary_material_dark;
			public static int primary_material_light;
			public static int primary_text_default_material_dark;
			public static int primary_text_default_material_light;
			public static int primary_text_disabled_material_dark;
			public static int primary_text_disabled_material_light;
			public static int ripple_material_dark;
			public static int ripple_material_light;
			public static int secondary_text_default_material_dark;
			public static int secondary_text_default_material_light;
			public static int secondary_text_disabled_material_dark;
			public static int secondary_text_disabled_material_light;
			public static int switch_thumb_disabled_material_dark;
			public static int switch_thumb_disabled_material_light;
			public static int switch_thumb_material_dark;
			public static int switch_thumb_material_light;
			public static int switch_thumb_normal_material_dark;
			public static int switch_thumb_normal_material_light;
			public static int textColor;
			public static int textColorPrimary;
			public static int white;
		}
		
		public partial class Animation {
			
			public static int abc_fade_in = 2130968576;
			public static int abc_fade_out = 2130968577;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Id {
			
			public static int search_button = 2131492960;
			public static int search_plate = 2131492963;
			public static int search_src_text = 2131492964;
			public static int search_close_btn = 2131492965;
			public static int tab_layout = 2131492970;
			public static int pager = 2131492971;
			public static int background_imageview = 2131492972;
			public static int drawer_layout = 2131492973;
			public static int content_frame = 2131492974;
			public static int background_menu_imageview = 2131492975;
			public static int left_drawer = 2131492976;
			public static int fragment_container = 2131492977;
			public static int status_textview = 2131492978;
			public static int filters_container = 2131492979;
			public static int filters_separator = 2131492980;
			public static int next_textview = 2131492981;
			public static int previous_textview = 2131492982;
			public static int time_textview = 2131492985;
			public static int imageview = 2131492986;
			public static int progress_bar = 2131492988;
			public static int retry_button = 2131492989;
			public static int pager_indicator = 2131492990;
			public static int textview = 2131492991;
			public static int card_view = 2131492992;
			public static int icon_imageview = 2131493000;
			public static int name_border_layout = 2131493001;
			public static int name_textview = 2131493002;
			public static int flash_imageview = 2131493003;
			public static int locomation_length_container = 2131493004;
			public static int locomotion_imageview = 2131493005;
			public static int length_textview = 2131493006;
			public static int theme_textview = 2131493007;
			public static int title_textview = 2131493008;
			public static int author_textview = 2131493009;
			public static int difficulty_label = 2131493010;
			public static int diffenrece_in_height_label = 2131493011;
			public static int duration_label = 2131493012;
			public static int difficulty_imageview = 2131493013;
			public static int difference_in_height_textview = 2131493014;
			public static int duration_textview = 2131493015;
			public static int thumbnail_imageview = 2131493016;
			public static int beta_textview = 2131493017;
			public static int preload_framelayout = 2131493018;
			public static int preload_imageview = 2131493019;
			public static int preload_progressbar = 2131493020;
			public static int flag_imageview = 2131493021;
			public static int area_distance_textview = 2131493022;
			public static int arrow_imageview = 2131493023;
			public static int background_framelayout = 2131493024;
			public static int delete_imagebutton = 2131493025;
			public static int subtitle_textview = 2131493026;
			public static int label_textview = 2131493027;
			public static int helptext_textview = 2131493028;
			public static int editor_container = 2131493029;
			public static int value_textview = 2131493030;
			public static int error_textview = 2131493031;
			public static int value_edittext = 2131493032;
			public static int background_layout = 2131493033;
			public static int images_container = 2131493034;
			public static int brief_textview = 2131493035;
			public static int linearlayout = 2131493036;
			public static int texts_container = 2131493037;
			public static int distance_textview = 2131493038;
			public static int instruction_textview = 2131493039;
			public static int checked_imageview = 2131493040;
			public static int date_textview = 2131493041;
			public static int icon_framelayout = 2131493042;
			public static int content_linearlayout = 2131493044;
			public static int recyclerview = 2131493048;
			public static int not_game_layout = 2131493049;
			public static int description_textview = 2131493050;
			public static int go_button_layout = 2131493051;
			public static int game_layout = 2131493052;
			public static int remaining_time_textview = 2131493053;
			public static int signal_strength_layout = 2131493054;
			public static int signal_strength_label = 2131493055;
			public static int your_researches_textview = 2131493056;
			public static int final_range_progress_view = 2131493057;
			public static int conclusion_layout = 2131493058;
			public static int webview = 2131493059;
			public static int conclusion_textview = 2131493060;
			public static int scrollview = 2131493061;
			public static int content_view_container = 2131493063;
			public static int description_webview = 2131493064;
			public static int validate_textview = 2131493065;
			public static int gallery = 2131493066;
			public static int framelayout = 2131493067;
			public static int mini_game_layout = 2131493068;
			public static int preview_container = 2131493073;
			public static int overlays_pager = 2131493074;
			public static int take_photo_frame_layout = 2131493075;
			public static int take_photo_imageview = 2131493076;
			public static int overlays_textview = 2131493077;
			public static int route_layout = 2131493079;
			public static int route_imageview = 2131493080;
			public static int route_textview = 2131493081;
			public static int preload_layout = 2131493082;
			public static int preload_textview = 2131493083;
			public static int difficulty_valuetext_textview = 2131493084;
			public static int logo_imageview = 2131493085;
			public static int empty_textview = 2131493086;
			public static int listview = 2131493087;
			public static int reset_view = 2131493089;
			public static int reset_textview = 2131493090;
			public static int cancel_view = 2131493091;
			public static int cancel_textview = 2131493092;
			public static int validate_view = 2131493093;
			public static int custom_period_switch = 2131493094;
			public static int date_pickers_container = 2131493095;
			public static int begin_textview = 2131493096;
			public static int begin_button = 2131493097;
			public static int end_textview = 2131493098;
			public static int end_button = 2131493099;
			public static int header = 2131493100;
			public static int pager_indicator_container = 2131493101;
			public static int carousel_progress_bar = 2131493102;
			public static int footer = 2131493103;
			public static int action_categories_widget = 2131493104;
			public static int swipe_refresh_layout = 2131493105;
			public static int header_container = 2131493106;
			public static int thumbnail_framelayout = 2131493107;
			public static int description_webview_container = 2131493108;
			public static int report_layout = 2131493109;
			public static int report_imageview = 2131493110;
			public static int report_textview = 2131493111;
			public static int share_layout = 2131493112;
			public static int share_imageview = 2131493113;
			public static int share_textview = 2131493114;
			public static int more_info_button_layout = 2131493142;
			public static int more_info_textview = 2131493143;
			public static int more_info_imageview = 2131493144;
			public static int action_categories_layout = 2131493145;
			public static int loading_widget = 2131493146;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			public static int activity_circuit = 2130903040;
			public static int activity_home = 2130903041;
			public static int activity_items = 2130903042;
			public static int activity_items_detail = 2130903043;
			public static int activity_itinerary = 2130903044;
			public static int activity_singlefragment = 2130903045;
			public static int activity_soundpicker = 2130903046;
			public static int activity_splashscreen = 2130903047;
			public static int activity_tutorial = 2130903048;
			public static int adapter_action_quiz_answer_element = 2130903049;
			public static int adapter_chrono_game_research = 2130903050;
			public static int adapter_circuits_summary_element = 2130903051;
			public static int adapter_circuits_summary_section = 2130903052;
			public static int adapter_encyclopedia = 2130903053;
			public static int adapter_filter_option = 2130903054;
			public static int adapter_filter_section = 2130903055;
			public static int adapter_form_attachment = 2130903056;
			public static int adapter_form_attachment_button = 2130903057;
			public static int adapter_form_field_base = 2130903058;
			public static int adapter_form_field_date = 2130903059;
			public static int adapter_form_field_text = 2130903060;
			public static int adapter_form_see_attachments_button = 2130903061;
			public static int adapter_item_big_element = 2130903062;
			public static int adapter_item_carousel_element = 2130903063;
			public static int adapter_item_element = 2130903064;
			public static int adapter_item_gallery = 2130903065;
			public static int adapter_itinerary_step_element = 2130903066;
			public static int adapter_left_menu_service_element = 2130903067;
			public static int adapter_offline_form = 2130903068;
			public static int adapter_service_element = 2130903069;
			public static int adapter_service_mosaic_element = 2130903070;
			public static int adapter_simple_spinner = 2130903071;
			public static int adapter_step_action_category_element = 2130903072;
			public static int adapter_step_action_element = 2130903073;
			public static int adapter_step_element = 2130903074;
			public static int fragment_action_category = 2130903075;
			public static int fragment_action_chrono_game = 2130903076;
			public static int fragment_action_html_package = 2130903077;
			public static int fragment_action_information = 2130903078;
			public static int fragment_action_minigame = 2130903079;
			public static int fragment_carte_postale = 2130903080;
			public static int fragment_circuit_discovery = 2130903081;
			public static int fragment_circuit_steps = 2130903082;
			public static int fragment_circuits_summary = 2130903083;
			public static int fragment_encyclopedia = 2130903084;
			public static int fragment_favourites = 2130903085;
			public static int fragment_filter = 2130903086;
			public static int fragment_filter_custom_period = 2130903087;
			public static int fragment_form_attachments = 2130903088;
			public static int fragment_form_entry_page = 2130903089;
			public static int fragment_home_mosaic = 2130903090;
			public static int fragment_home_tabs = 2130903091;
			public static int fragment_item = 2130903092;
			public static int fragment_items = 2130903093;
			public static int fragment_offline_forms = 2130903094;
			public static int fragment_services = 2130903095;
			public static int fragment_single_listview = 2130903096;
			public static int fragment_step = 2130903097;
			public static int fragment_webview = 2130903098;
			public static int widget_action_categories = 2130903099;
			public static int widget_circuits_carousel = 2130903100;
			public static int widget_cvimages_carousel = 2130903101;
			public static int widget_loading = 2130903102;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			public static int ApplicationName = 2131558400;
			public static int app_name = 2131558401;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
