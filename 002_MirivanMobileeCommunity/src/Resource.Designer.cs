#pragma warning disable 1591

namespace Mirivan.Mobile.eCommunity {
	public partial class Resource {
		
		public partial class Color {
			
			static Color() {
				abc_background_cache_hint_selector_material_dark = 2131230812;
				abc_background_cache_hint_selector_material_light = 2131230813;
				abc_input_method_navigation_guard = 2131230734;
				abc_primary_text_disable_only_material_dark = 2131230814;
				abc_primary_text_disable_only_material_light = 2131230815;
				abc_primary_text_material_dark = 2131230816;
				abc_primary_text_material_light = 2131230817;
				abc_search_url_text = 2131230818;
				abc_search_url_text_normal = 2131230735;
				abc_search_url_text_pressed = 2131230736;
				abc_search_url_text_selected = 2131230737;
				abc_secondary_text_material_dark = 2131230819;
				abc_secondary_text_material_light = 2131230820;
				accent_material_dark = 2131230738;
				accent_material_light = 2131230739;
				background_floating_material_dark = 2131230740;
				background_floating_material_light = 2131230741;
				background_material_dark = 2131230742;
				background_material_light = 2131230743;
				blue = 2131230805;
				bright_foreground_disabled_material_dark = 2131230744;
				bright_foreground_disabled_material_light = 2131230745;
				bright_foreground_inverse_material_dark = 2131230746;
				bright_foreground_inverse_material_light = 2131230747;
				bright_foreground_material_dark = 2131230748;
				bright_foreground_material_light = 2131230749;
				button_material_dark = 2131230750;
				button_material_light = 2131230751;
				cardview_dark_background = 2131230730;
				cardview_light_background = 2131230731;
				cardview_shadow_end_color = 2131230732;
				cardview_shadow_start_color = 2131230733;
				colorAccent = 2131230809;
				colorPrimary = 2131230807;
				colorPrimaryDark = 2131230808;
				common_action_bar_splitter = 2131230729;
				common_signin_btn_dark_text_default = 2131230720;
				common_signin_btn_dark_text_disabled = 2131230722;
				common_signin_btn_dark_text_focused = 2131230723;
				common_signin_btn_dark_text_pressed = 2131230721;
				common_signin_btn_default_background = 2131230728;
				common_signin_btn_light_text_default = 2131230724;
				common_signin_btn_light_text_disabled = 2131230726;
				common_signin_btn_light_text_focused = 2131230727;
				common_signin_btn_light_text_pressed = 2131230725;
				common_signin_btn_text_dark = 2131230821;
				common_signin_btn_text_light = 2131230822;
				dark_blue = 2131230806;
				design_fab_shadow_end_color = 2131230792;
				design_fab_shadow_mid_color = 2131230793;
				design_fab_shadow_start_color = 2131230794;
				design_fab_stroke_end_inner_color = 2131230795;
				design_fab_stroke_end_outer_color = 2131230796;
				design_fab_stroke_top_inner_color = 2131230797;
				design_fab_stroke_top_outer_color = 2131230798;
				design_snackbar_background_color = 2131230799;
				design_textinput_error_color = 2131230800;
				dim_foreground_disabled_material_dark = 2131230752;
				dim_foreground_disabled_material_light = 2131230753;
				dim_foreground_material_dark = 2131230754;
				dim_foreground_material_light = 2131230755;
				faint_blue = 2131230803;
				foreground_material_dark = 2131230756;
				foreground_material_light = 2131230757;
				grey = 2131230802;
				highlighted_text_material_dark = 2131230758;
				highlighted_text_material_light = 2131230759;
				hint_foreground_material_dark = 2131230760;
				hint_foreground_material_light = 2131230761;
				light_blue = 2131230804;
				material_blue_grey_800 = 2131230762;
				material_blue_grey_900 = 2131230763;
				material_blue_grey_950 = 2131230764;
				material_deep_teal_200 = 2131230765;
				material_deep_teal_500 = 2131230766;
				material_grey_100 = 2131230767;
				material_grey_300 = 2131230768;
				material_grey_50 = 2131230769;
				material_grey_600 = 2131230770;
				material_grey_800 = 2131230771;
				material_grey_850 = 2131230772;
				material_grey_900 = 2131230773;
				primary_dark_material_dark = 2131230774;
				primary_dark_material_light = 2131230775;
				primary_material_dark = 2131230776;
				primary_material_light = 2131230777;
				primary_text_default_material_dark = 2131230778;
				primary_text_default_material_light = 2131230779;
				primary_text_disabled_material_dark = 2131230780;
				primary_text_disabled_material_light = 2131230781;
				ripple_material_dark = 2131230782;
				ripple_material_light = 2131230783;
				secondary_text_default_material_dark = 2131230784;
				secondary_text_default_material_light = 2131230785;
				secondary_text_disabled_material_dark = 2131230786;
				secondary_text_disabled_material_light = 2131230787;
				switch_thumb_disabled_material_dark = 2131230788;
				switch_thumb_disabled_material_light = 2131230789;
				switch_thumb_material_dark = 2131230823;
				switch_thumb_material_light = 2131230824;
				switch_thumb_normal_material_dark = 2131230790;
				switch_thumb_normal_material_light = 2131230791;
				textColor = 2131230810;
				textColorPrimary = 2131230811;
				white = 2131230801;
				
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Dimension {
			
			public static int abc_action_bar_content_inset_material;
			
			public static int abc_action_bar_default_height_material;
			
			public static int abc_action_bar_default_padding_end_material;
			
			public static int abc_action_bar_default_padding_start_material;
			
			public static int abc_action_bar_icon_vertical_padding_material;
			
			public static int abc_action_bar_overflow_padding_end_material;
			
			public static int abc_action_bar_overflow_padding_start_material;
			
			public static int abc_action_bar_progress_bar_size;
			
			public static int abc_action_bar_stacked_max_height;
			
			public static int abc_action_bar_stacked_tab_max_width;
			
			public static int abc_action_bar_subtitle_bottom_margin_material;
			
			public static int abc_action_bar_subtitle_top_margin_material;
			
			public static int abc_action_button_min_height_material;
			
			public static int abc_action_button_min_width_material;
			
			public static int abc_action_button_min_width_overflow_material;
			
			public static int abc_alert_dialog_button_bar_height;
			
			public static int abc_button_inset_horizontal_material;
			
			public static int abc_button_inset_vertical_material;
			
			public static int abc_button_padding_horizontal_material;
			
			public static int abc_button_padding_vertical_material;
			
			public static int abc_config_prefDialogWidth;
			
			public static int abc_control_corner_material;
			
			public static int abc_control_inset_material;
			
			public static int abc_control_padding_material;
			
			public static int abc_dialog_list_padding_vertical_material;
			
			public static int abc_dialog_min_width_major;
			
			public static int abc_dialog_min_width_minor;
			
			public static int abc_dialog_padding_material;
			
			public static int abc_dialog_padding_top_material;
			
			public static int abc_disabled_alpha_material_dark;
			
			public static int abc_disabled_alpha_material_light;
			
			public static int abc_dropdownitem_icon_width;
			
			public static int abc_dropdownitem_text_padding_left;
			
			public static int abc_dropdownitem_text_padding_right;
			
			public static int abc_edit_text_inset_bottom_material;
			
			public static int abc_edit_text_inset_horizontal_material;
			
			public static int abc_edit_text_inset_top_material;
			
			public static int abc_floating_window_z;
			
			public static int abc_list_item_padding_horizontal_material;
			
			public static int abc_panel_menu_list_width;
			
			public static int abc_search_view_preferred_width;
			
			public static int abc_search_view_text_min_width;
			
			public static int abc_switch_padding;
			
			public static int abc_text_size_body_1_material;
			
			public static int abc_text_size_body_2_material;
			
			public static int abc_text_size_button_material;
			
			public static int abc_text_size_caption_material;
			
			public static int abc_text_size_display_1_material;
			
			public static int abc_text_size_display_2_material;
			
			public static int abc_text_size_display_3_material;
			
			public static int abc_text_size_display_4_material;
			
			public static int abc_text_size_headline_material;
			
			public static int abc_text_size_large_material;
			
			public static int abc_text_size_medium_material;
			
			public static int abc_text_size_menu_material;
			
			public static int abc_text_size_small_material;
			
			public static int abc_text_size_subhead_material;
			
			public static int abc_text_size_subtitle_material_toolbar;
			
			public static int abc_text_size_title_material;
			
			public static int abc_text_size_title_material_toolbar;
			
			public static int cardview_compat_inset_shadow;
			
			public static int cardview_default_elevation;
			
			public static int cardview_default_radius;
			
			public static int carousel_horizontal_margin;
			
			public static int cell_horizontal_margin;
			
			public static int cell_vertical_margin;
			
			public static int design_appbar_elevation;
			
			public static int design_fab_border_width;
			
			public static int design_fab_content_size;
			
			public static int design_fab_elevation;
			
			public static int design_fab_size_mini;
			
			public static int design_fab_size_normal;
			
			public static int design_fab_translation_z_pressed;
			
			public static int design_navigation_elevation;
			
			public static int design_navigation_icon_padding;
			
			public static int design_navigation_icon_size;
			
			public static int design_navigation_max_width;
			
			public static int design_navigation_padding_bottom;
			
			public static int design_navigation_padding_top_default;
			
			public static int design_navigation_separator_vertical_padding;
			
			public static int design_snackbar_action_inline_max_width;
			
			public static int design_snackbar_background_corner_radius;
			
			public static int design_snackbar_elevation;
			
			public static int design_snackbar_extra_spacing_horizontal;
			
			public static int design_snackbar_max_width;
			
			public static int design_snackbar_min_width;
			
			public static int design_snackbar_padding_horizontal;
			
			public static int design_snackbar_padding_vertical;
			
			public static int design_snackbar_padding_vertical_2lines;
			
			public static int design_snackbar_text_size;
			
			public static int design_tab_max_width;
			
			public static int design_tab_min_width;
			
			public static int dialog_fixed_height_major;
			
			public static int dialog_fixed_height_minor;
			
			public static int dialog_fixed_width_major;
			
			public static int dialog_fixed_width_minor;
			
			public static int disabled_alpha_material_dark;
			
			public static int disabled_alpha_material_light;
			
			public static int highlight_alpha_material_colored;
			
			public static int highlight_alpha_material_dark;
			
			public static int highlight_alpha_material_light;
			
			public static int home_carousel_height;
			
			public static int item_touch_helper_max_drag_scroll_per_frame;
			
			public static int mr_media_route_controller_art_max_height;
			
			public static int notification_large_icon_height;
			
			public static int notification_large_icon_width;
			
			public static int notification_subtext_size;
			
			public static int recycler_view_padding;
			
			public static int service_cell_height;
			
			public static int text_size_large;
			
			public static int text_size_medium;
			
			public static int text_size_small;
			
			static Dimension() {
				abc_action_bar_content_inset_material = 2131427344;
				abc_action_bar_default_height_material = 2131427334;
				abc_action_bar_default_padding_end_material = 2131427345;
				abc_action_bar_default_padding_start_material = 2131427346;
				abc_action_bar_icon_vertical_padding_material = 2131427348;
				abc_action_bar_overflow_padding_end_material = 2131427349;
				abc_action_bar_overflow_padding_start_material = 2131427350;
				abc_action_bar_progress_bar_size = 2131427335;
				abc_action_bar_stacked_max_height = 2131427351;
				abc_action_bar_stacked_tab_max_width = 2131427352;
				abc_action_bar_subtitle_bottom_margin_material = 2131427353;
				abc_action_bar_subtitle_top_margin_material = 2131427354;
				abc_action_button_min_height_material = 2131427355;
				abc_action_button_min_width_material = 2131427356;
				abc_action_button_min_width_overflow_material = 2131427357;
				abc_alert_dialog_button_bar_height = 2131427333;
				abc_button_inset_horizontal_material = 2131427358;
				abc_button_inset_vertical_material = 2131427359;
				abc_button_padding_horizontal_material = 2131427360;
				abc_button_padding_vertical_material = 2131427361;
				abc_config_prefDialogWidth = 2131427338;
				abc_control_corner_material = 2131427362;
				abc_control_inset_material = 2131427363;
				abc_control_padding_material = 2131427364;
				abc_dialog_list_padding_vertical_material = 2131427365;
				abc_dialog_min_width_major = 2131427366;
				abc_dialog_min_width_minor = 2131427367;
				abc_dialog_padding_material = 2131427368;
				abc_dialog_padding_top_material = 2131427369;
				abc_disabled_alpha_material_dark = 2131427370;
				abc_disabled_alpha_material_light = 2131427371;
				abc_dropdownitem_icon_width = 2131427372;
				abc_dropdownitem_text_padding_left = 2131427373;
				abc_dropdownitem_text_padding_right = 2131427374;
				abc_edit_text_inset_bottom_material = 2131427375;
				abc_edit_text_inset_horizontal_material = 2131427376;
				abc_edit_text_inset_top_material = 2131427377;
				abc_floating_window_z = 2131427378;
				abc_list_item_padding_horizontal_material = 2131427379;
				abc_panel_menu_list_width = 2131427380;
				abc_search_view_preferred_width = 2131427381;
				abc_search_view_text_min_width = 2131427339;
				abc_switch_padding = 2131427347;
				abc_text_size_body_1_material = 2131427382;
				abc_text_size_body_2_material = 2131427383;
				abc_text_size_button_material = 2131427384;
				abc_text_size_caption_material = 2131427385;
				abc_text_size_display_1_material = 2131427386;
				abc_text_size_display_2_material = 2131427387;
				abc_text_size_display_3_material = 2131427388;
				abc_text_size_display_4_material = 2131427389;
				abc_text_size_headline_material = 2131427390;
				abc_text_size_large_material = 2131427391;
				abc_text_size_medium_material = 2131427392;
				abc_text_size_menu_material = 2131427393;
				abc_text_size_small_material = 2131427394;
				abc_text_size_subhead_material = 2131427395;
				abc_text_size_subtitle_material_toolbar = 2131427336;
				abc_text_size_title_material = 2131427396;
				abc_text_size_title_material_toolbar = 2131427337;
				cardview_compat_inset_shadow = 2131427330;
				cardview_default_elevation = 2131427331;
				cardview_default_radius = 2131427332;
				carousel_horizontal_margin = 2131427439;
				cell_horizontal_margin = 2131427435;
				cell_vertical_margin = 2131427436;
				design_appbar_elevation = 2131427413;
				design_fab_border_width = 2131427414;
				design_fab_content_size = 2131427415;
				design_fab_elevation = 2131427416;
				design_fab_size_mini = 2131427417;
				design_fab_size_normal = 2131427418;
				design_fab_translation_z_pressed = 2131427419;
				design_navigation_elevation = 2131427420;
				design_navigation_icon_padding = 2131427421;
				design_navigation_icon_size = 2131427422;
				design_navigation_max_width = 2131427423;
				design_navigation_padding_bottom = 2131427424;
				design_navigation_padding_top_default = 2131427412;
				design_navigation_separator_vertical_padding = 2131427425;
				design_snackbar_action_inline_max_width = 2131427405;
				design_snackbar_background_corner_radius = 2131427406;
				design_snackbar_elevation = 2131427426;
				design_snackbar_extra_spacing_horizontal = 2131427407;
				design_snackbar_max_width = 2131427408;
				design_snackbar_min_width = 2131427409;
				design_snackbar_padding_horizontal = 2131427427;
				design_snackbar_padding_vertical = 2131427428;
				design_snackbar_padding_vertical_2lines = 2131427410;
				design_snackbar_text_size = 2131427429;
				design_tab_max_width = 2131427430;
				design_tab_min_width = 2131427411;
				dialog_fixed_height_major = 2131427340;
				dialog_fixed_height_minor = 2131427341;
				dialog_fixed_width_major = 2131427342;
				dialog_fixed_width_minor = 2131427343;
				disabled_alpha_material_dark = 2131427397;
				disabled_alpha_material_light = 2131427398;
				highlight_alpha_material_colored = 2131427399;
				highlight_alpha_material_dark = 2131427400;
				highlight_alpha_material_light = 2131427401;
				home_carousel_height = 2131427438;
				item_touch_helper_max_drag_scroll_per_frame = 2131427328;
				mr_media_route_controller_art_max_height = 2131427329;
				notification_large_icon_height = 2131427402;
				notification_large_icon_width = 2131427403;
				notification_subtext_size = 2131427404;
				recycler_view_padding = 2131427431;
				service_cell_height = 2131427437;
				text_size_large = 2131427434;
				text_size_medium = 2131427433;
				text_size_small = 2131427432;
				
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			public static int abc_ab_share_pack_mtrl_alpha;
			
			public static int abc_action_bar_item_background_material;
			
			public static int abc_btn_borderless_material;
			
			public static int abc_btn_check_material;
			
			public static int abc_btn_check_to_on_mtrl_000;
			
			public static int abc_btn_check_to_on_mtrl_015;
			
			public static int abc_btn_colored_material;
			
			public static int abc_btn_default_mtrl_shape;
			
			public static int abc_btn_radio_material;
			
			public static int abc_btn_radio_to_on_mtrl_000;
			
			public static int abc_btn_radio_to_on_mtrl_015;
			
			public static int abc_btn_rating_star_off_mtrl_alpha;
			
			public static int abc_btn_rating_star_on_mtrl_alpha;
			
			public static int abc_btn_switch_to_on_mtrl_00001;
			
			public static int abc_btn_switch_to_on_mtrl_00012;
			
			public static int abc_cab_background_internal_bg;
			
			public static int abc_cab_background_top_material;
			
			public static int abc_cab_background_top_mtrl_alpha;
			
			public static int abc_dialog_material_background_dark;
			
			public static int abc_dialog_material_background_light;
			
			public static int abc_edit_text_material;
			
			public static int abc_ic_ab_back_mtrl_am_alpha;
			
			public static int abc_ic_clear_mtrl_alpha;
			
			public static int abc_ic_commit_search_api_mtrl_alpha;
			
			public static int abc_ic_go_search_api_mtrl_alpha;
			
			public static int abc_ic_menu_copy_mtrl_am_alpha;
			
			public static int abc_ic_menu_cut_mtrl_alpha;
			
			public static int abc_ic_menu_moreoverflow_mtrl_alpha;
			
			public static int abc_ic_menu_paste_mtrl_am_alpha;
			
			public static int abc_ic_menu_selectall_mtrl_alpha;
			
			public static int abc_ic_menu_share_mtrl_alpha;
			
			public static int abc_ic_search_api_mtrl_alpha;
			
			public static int abc_ic_voice_search_api_mtrl_alpha;
			
			public static int abc_item_background_holo_dark;
			
			public static int abc_item_background_holo_light;
			
			public static int abc_list_divider_mtrl_alpha;
			
			public static int abc_list_focused_holo;
			
			public static int abc_list_longpressed_holo;
			
			public static int abc_list_pressed_holo_dark;
			
			public static int abc_list_pressed_holo_light;
			
			public static int abc_list_selector_background_transition_holo_dark;
			
			public static int abc_list_selector_background_transition_holo_light;
			
			public static int abc_list_selector_disabled_holo_dark;
			
			public static int abc_list_selector_disabled_holo_light;
			
			public static int abc_list_selector_holo_dark;
			
			public static int abc_list_selector_holo_light;
			
			public static int abc_menu_hardkey_panel_mtrl_mult;
			
			public static int abc_popup_background_mtrl_mult;
			
			public static int abc_ratingbar_full_material;
			
			public static int abc_spinner_mtrl_am_alpha;
			
			public static int abc_spinner_textfield_background_material;
			
			public static int abc_switch_thumb_material;
			
			public static int abc_switch_track_mtrl_alpha;
			
			public static int abc_tab_indicator_material;
			
			public static int abc_tab_indicator_mtrl_alpha;
			
			public static int abc_text_cursor_material;
			
			public static int abc_textfield_activated_mtrl_alpha;
			
			public static int abc_textfield_default_mtrl_alpha;
			
			public static int abc_textfield_search_activated_mtrl_alpha;
			
			public static int abc_textfield_search_default_mtrl_alpha;
			
			public static int abc_textfield_search_material;
			
			public static int app_home_logo;
			
			public static int ble_loader;
			
			public static int burger_button;
			
			public static int circuit_flag;
			
			public static int circuit_locomotion_bg_arrow;
			
			public static int circuit_tab;
			
			public static int circuit_tab_selected;
			
			public static int common_full_open_on_phone;
			
			public static int common_ic_googleplayservices;
			
			public static int common_signin_btn_icon_dark;
			
			public static int common_signin_btn_icon_disabled_dark;
			
			public static int common_signin_btn_icon_disabled_focus_dark;
			
			public static int common_signin_btn_icon_disabled_focus_light;
			
			public static int common_signin_btn_icon_disabled_light;
			
			public static int common_signin_btn_icon_focus_dark;
			
			public static int common_signin_btn_icon_focus_light;
			
			public static int common_signin_btn_icon_light;
			
			public static int common_signin_btn_icon_normal_dark;
			
			public static int common_signin_btn_icon_normal_light;
			
			public static int common_signin_btn_icon_pressed_dark;
			
			public static int common_signin_btn_icon_pressed_light;
			
			public static int common_signin_btn_text_dark;
			
			public static int common_signin_btn_text_disabled_dark;
			
			public static int common_signin_btn_text_disabled_focus_dark;
			
			public static int common_signin_btn_text_disabled_focus_light;
			
			public static int common_signin_btn_text_disabled_light;
			
			public static int common_signin_btn_text_focus_dark;
			
			public static int common_signin_btn_text_focus_light;
			
			public static int common_signin_btn_text_light;
			
			public static int common_signin_btn_text_normal_dark;
			
			public static int common_signin_btn_text_normal_light;
			
			public static int common_signin_btn_text_pressed_dark;
			
			public static int common_signin_btn_text_pressed_light;
			
			public static int design_fab_background;
			
			public static int design_snackbar_background;
			
			public static int difficulty0;
			
			public static int difficulty1;
			
			public static int difficulty2;
			
			public static int difficulty3;
			
			public static int difficulty4;
			
			public static int difficulty5;
			
			public static int difficulty6;
			
			public static int difficulty7;
			
			public static int difficulty8;
			
			public static int difficulty9;
			
			public static int ic_action_1;
			
			public static int ic_action_11;
			
			public static int ic_action_13;
			
			public static int ic_action_14;
			
			public static int ic_action_15;
			
			public static int ic_action_17;
			
			public static int ic_action_18;
			
			public static int ic_action_19;
			
			public static int ic_action_2;
			
			public static int ic_action_20;
			
			public static int ic_action_3;
			
			public static int ic_action_4;
			
			public static int ic_action_5;
			
			public static int ic_action_6;
			
			public static int ic_action_8;
			
			public static int ic_action_accept;
			
			public static int ic_action_action_search;
			
			public static int ic_action_camera;
			
			public static int ic_action_cancel;
			
			public static int ic_action_content_clear;
			
			public static int ic_action_delete;
			
			public static int ic_action_image_flash_off;
			
			public static int ic_action_image_flash_on;
			
			public static int ic_action_quiz_answer_checked;
			
			public static int ic_action_quiz_answer_unchecked;
			
			public static int ic_action_share;
			
			public static int ic_action_switch_camera;
			
			public static int ic_apps_white_48dp;
			
			public static int ic_arrow;
			
			public static int ic_ble_loader_1;
			
			public static int ic_ble_loader_2;
			
			public static int ic_ble_loader_3;
			
			public static int ic_bluetooth_searching_white_48dp;
			
			public static int ic_button_go;
			
			public static int ic_cast_dark;
			
			public static int ic_cast_disabled_light;
			
			public static int ic_cast_light;
			
			public static int ic_cast_off_light;
			
			public static int ic_cast_on_0_light;
			
			public static int ic_cast_on_1_light;
			
			public static int ic_cast_on_2_light;
			
			public static int ic_cast_on_light;
			
			public static int ic_check;
			
			public static int ic_chevron_left_white_48dp;
			
			public static int ic_chevron_right_white_48dp;
			
			public static int ic_chrono;
			
			public static int ic_chrono_check;
			
			public static int ic_circuit_locomotion_background_bike;
			
			public static int ic_circuit_locomotion_background_boat;
			
			public static int ic_circuit_locomotion_background_car;
			
			public static int ic_circuit_locomotion_background_horse;
			
			public static int ic_circuit_locomotion_background_moto;
			
			public static int ic_circuit_locomotion_background_paramotor;
			
			public static int ic_circuit_locomotion_background_plane;
			
			public static int ic_circuit_locomotion_background_walk;
			
			public static int ic_circuit_locomotion_bike;
			
			public static int ic_circuit_locomotion_boat;
			
			public static int ic_circuit_locomotion_car;
			
			public static int ic_circuit_locomotion_horse;
			
			public static int ic_circuit_locomotion_moto;
			
			public static int ic_circuit_locomotion_paramotor;
			
			public static int ic_circuit_locomotion_plane;
			
			public static int ic_circuit_locomotion_walk;
			
			public static int ic_circuit_type_background_campaign;
			
			public static int ic_circuit_type_background_catography;
			
			public static int ic_circuit_type_background_city;
			
			public static int ic_circuit_type_background_cloud;
			
			public static int ic_circuit_type_background_forest;
			
			public static int ic_circuit_type_background_mountain;
			
			public static int ic_circuits_summary_section_arrow;
			
			public static int ic_cloud_done_white_48dp;
			
			public static int ic_cloud_download_white_48dp;
			
			public static int ic_contact;
			
			public static int ic_credits;
			
			public static int ic_delete_white_48dp;
			
			public static int ic_done_white_48dp;
			
			public static int ic_encyclopedia;
			
			public static int ic_favorite_off;
			
			public static int ic_favorite_on;
			
			public static int ic_file_download_white_48dp;
			
			public static int ic_flash_qrcode;
			
			public static int ic_launcher;
			
			public static int ic_map;
			
			public static int ic_media_pause;
			
			public static int ic_media_play;
			
			public static int ic_media_route_disabled_mono_dark;
			
			public static int ic_media_route_off_mono_dark;
			
			public static int ic_media_route_on_0_mono_dark;
			
			public static int ic_media_route_on_1_mono_dark;
			
			public static int ic_media_route_on_2_mono_dark;
			
			public static int ic_media_route_on_mono_dark;
			
			public static int ic_menu_list;
			
			public static int ic_menu_map;
			
			public static int ic_menu_refine;
			
			public static int ic_menu_refine_on;
			
			public static int ic_navigation_drawer;
			
			public static int ic_nfc_white_48dp;
			
			public static int ic_notification;
			
			public static int ic_pause_dark;
			
			public static int ic_pause_light;
			
			public static int ic_pin_step_guidance;
			
			public static int ic_play_dark;
			
			public static int ic_play_light;
			
			public static int ic_refresh_white_48dp;
			
			public static int ic_reminder;
			
			public static int ic_report_problem_white_48dp;
			
			public static int ic_route;
			
			public static int ic_send_white_48dp;
			
			public static int ic_setting_dark;
			
			public static int ic_setting_light;
			
			public static int ic_share;
			
			public static int ic_step;
			
			public static int ic_step_guidance;
			
			public static int ic_temp_1;
			
			public static int ic_temp_2;
			
			public static int ic_temp_3;
			
			public static int ic_unchek;
			
			public static int list_selector;
			
			public static int loading_drawable;
			
			public static int mr_ic_cast_dark;
			
			public static int mr_ic_cast_light;
			
			public static int mr_ic_media_route_connecting_mono_dark;
			
			public static int mr_ic_media_route_connecting_mono_light;
			
			public static int mr_ic_media_route_mono_dark;
			
			public static int mr_ic_media_route_mono_light;
			
			public static int mr_ic_pause_dark;
			
			public static int mr_ic_pause_light;
			
			public static int mr_ic_play_dark;
			
			public static int mr_ic_play_light;
			
			public static int mr_ic_settings_dark;
			
			public static int mr_ic_settings_light;
			
			public static int notification_template_icon_bg;
			
			public static int powered_by_google_dark;
			
			public static int powered_by_google_light;
			
			public static int preload_button_icon;
			
			public static int qrcode_background;
			
			public static int rond_plein;
			
			public static int rond_vide;
		}
	}
}
#pragma warning restore 1591
