#pragma warning disable 1591

namespace BrilaNex {
	
	
	/// <summary>
	///  Fast access to Android application resources
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		/// <summary>
		///  Graphical resources
		/// </summary>
		public partial class Drawable {
			
			/// <summary>
			///  Drawable <c>abc_ab_share_pack_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ab_share_pack_mtrl_alpha = 2130837504;
			
			/// <summary>
			///  Drawable <c>abc_action_bar_item_background_material</c> resource
			/// </summary>
			public const int abc_action_bar_item_background_material = 2130837505;
			
			/// <summary>
			///  Drawable <c>abc_btn_borderless_material</c> resource
			/// </summary>
			public const int abc_btn_borderless_material = 2130837506;
			
			/// <summary>
			///  Drawable <c>abc_btn_check_material</c> resource
			/// </summary>
			public const int abc_btn_check_material = 2130837507;
			
			/// <summary>
			///  Drawable <c>abc_btn_check_to_on_mtrl_000</c> resource
			/// </summary>
			public const int abc_btn_check_to_on_mtrl_000 = 2130837508;
			
			/// <summary>
			///  Drawable <c>abc_btn_check_to_on_mtrl_015</c> resource
			/// </summary>
			public const int abc_btn_check_to_on_mtrl_015 = 2130837509;
			
			/// <summary>
			///  Drawable <c>abc_btn_colored_material</c> resource
			/// </summary>
			public const int abc_btn_colored_material = 2130837510;
			
			/// <summary>
			///  Drawable <c>abc_btn_default_mtrl_shape</c> resource
			/// </summary>
			public const int abc_btn_default_mtrl_shape = 2130837511;
			
			/// <summary>
			///  Drawable <c>abc_btn_radio_material</c> resource
			/// </summary>
			public const int abc_btn_radio_material = 2130837512;
			
			/// <summary>
			///  Drawable <c>abc_btn_radio_to_on_mtrl_000</c> resource
			/// </summary>
			public const int abc_btn_radio_to_on_mtrl_000 = 2130837513;
			
			/// <summary>
			///  Drawable <c>abc_btn_radio_to_on_mtrl_015</c> resource
			/// </summary>
			public const int abc_btn_radio_to_on_mtrl_015 = 2130837514;
			
			/// <summary>
			///  Drawable <c>abc_btn_rating_star_off_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_btn_rating_star_off_mtrl_alpha = 2130837515;
			
			/// <summary>
			///  Drawable <c>abc_btn_rating_star_on_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_btn_rating_star_on_mtrl_alpha = 2130837516;
			
			/// <summary>
			///  Drawable <c>abc_btn_switch_to_on_mtrl_00001</c> resource
			/// </summary>
			public const int abc_btn_switch_to_on_mtrl_00001 = 2130837517;
			
			/// <summary>
			///  Drawable <c>abc_btn_switch_to_on_mtrl_00012</c> resource
			/// </summary>
			public const int abc_btn_switch_to_on_mtrl_00012 = 2130837518;
			
			/// <summary>
			///  Drawable <c>abc_cab_background_internal_bg</c> resource
			/// </summary>
			public const int abc_cab_background_internal_bg = 2130837519;
			
			/// <summary>
			///  Drawable <c>abc_cab_background_top_material</c> resource
			/// </summary>
			public const int abc_cab_background_top_material = 2130837520;
			
			/// <summary>
			///  Drawable <c>abc_cab_background_top_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_cab_background_top_mtrl_alpha = 2130837521;
			
			/// <summary>
			///  Drawable <c>abc_control_background_material</c> resource
			/// </summary>
			public const int abc_control_background_material = 2130837522;
			
			/// <summary>
			///  Drawable <c>abc_dialog_material_background_dark</c> resource
			/// </summary>
			public const int abc_dialog_material_background_dark = 2130837523;
			
			/// <summary>
			///  Drawable <c>abc_dialog_material_background_light</c> resource
			/// </summary>
			public const int abc_dialog_material_background_light = 2130837524;
			
			/// <summary>
			///  Drawable <c>abc_edit_text_material</c> resource
			/// </summary>
			public const int abc_edit_text_material = 2130837525;
			
			/// <summary>
			///  Drawable <c>abc_ic_ab_back_mtrl_am_alpha</c> resource
			/// </summary>
			public const int abc_ic_ab_back_mtrl_am_alpha = 2130837526;
			
			/// <summary>
			///  Drawable <c>abc_ic_clear_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_clear_mtrl_alpha = 2130837527;
			
			/// <summary>
			///  Drawable <c>abc_ic_commit_search_api_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_commit_search_api_mtrl_alpha = 2130837528;
			
			/// <summary>
			///  Drawable <c>abc_ic_go_search_api_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_go_search_api_mtrl_alpha = 2130837529;
			
			/// <summary>
			///  Drawable <c>abc_ic_menu_copy_mtrl_am_alpha</c> resource
			/// </summary>
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2130837530;
			
			/// <summary>
			///  Drawable <c>abc_ic_menu_cut_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_menu_cut_mtrl_alpha = 2130837531;
			
			/// <summary>
			///  Drawable <c>abc_ic_menu_moreoverflow_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_menu_moreoverflow_mtrl_alpha = 2130837532;
			
			/// <summary>
			///  Drawable <c>abc_ic_menu_paste_mtrl_am_alpha</c> resource
			/// </summary>
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2130837533;
			
			/// <summary>
			///  Drawable <c>abc_ic_menu_selectall_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_menu_selectall_mtrl_alpha = 2130837534;
			
			/// <summary>
			///  Drawable <c>abc_ic_menu_share_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_menu_share_mtrl_alpha = 2130837535;
			
			/// <summary>
			///  Drawable <c>abc_ic_search_api_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_search_api_mtrl_alpha = 2130837536;
			
			/// <summary>
			///  Drawable <c>abc_ic_voice_search_api_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_ic_voice_search_api_mtrl_alpha = 2130837537;
			
			/// <summary>
			///  Drawable <c>abc_item_background_holo_dark</c> resource
			/// </summary>
			public const int abc_item_background_holo_dark = 2130837538;
			
			/// <summary>
			///  Drawable <c>abc_item_background_holo_light</c> resource
			/// </summary>
			public const int abc_item_background_holo_light = 2130837539;
			
			/// <summary>
			///  Drawable <c>abc_list_divider_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_list_divider_mtrl_alpha = 2130837540;
			
			/// <summary>
			///  Drawable <c>abc_list_focused_holo</c> resource
			/// </summary>
			public const int abc_list_focused_holo = 2130837541;
			
			/// <summary>
			///  Drawable <c>abc_list_longpressed_holo</c> resource
			/// </summary>
			public const int abc_list_longpressed_holo = 2130837542;
			
			/// <summary>
			///  Drawable <c>abc_list_pressed_holo_dark</c> resource
			/// </summary>
			public const int abc_list_pressed_holo_dark = 2130837543;
			
			/// <summary>
			///  Drawable <c>abc_list_pressed_holo_light</c> resource
			/// </summary>
			public const int abc_list_pressed_holo_light = 2130837544;
			
			/// <summary>
			///  Drawable <c>abc_list_selector_background_transition_holo_dark</c> resource
			/// </summary>
			public const int abc_list_selector_background_transition_holo_dark = 2130837545;
			
			/// <summary>
			///  Drawable <c>abc_list_selector_background_transition_holo_light</c> resource
			/// </summary>
			public const int abc_list_selector_background_transition_holo_light = 2130837546;
			
			/// <summary>
			///  Drawable <c>abc_list_selector_disabled_holo_dark</c> resource
			/// </summary>
			public const int abc_list_selector_disabled_holo_dark = 2130837547;
			
			/// <summary>
			///  Drawable <c>abc_list_selector_disabled_holo_light</c> resource
			/// </summary>
			public const int abc_list_selector_disabled_holo_light = 2130837548;
			
			/// <summary>
			///  Drawable <c>abc_list_selector_holo_dark</c> resource
			/// </summary>
			public const int abc_list_selector_holo_dark = 2130837549;
			
			/// <summary>
			///  Drawable <c>abc_list_selector_holo_light</c> resource
			/// </summary>
			public const int abc_list_selector_holo_light = 2130837550;
			
			/// <summary>
			///  Drawable <c>abc_menu_hardkey_panel_mtrl_mult</c> resource
			/// </summary>
			public const int abc_menu_hardkey_panel_mtrl_mult = 2130837551;
			
			/// <summary>
			///  Drawable <c>abc_popup_background_mtrl_mult</c> resource
			/// </summary>
			public const int abc_popup_background_mtrl_mult = 2130837552;
			
			/// <summary>
			///  Drawable <c>abc_ratingbar_full_material</c> resource
			/// </summary>
			public const int abc_ratingbar_full_material = 2130837553;
			
			/// <summary>
			///  Drawable <c>abc_spinner_mtrl_am_alpha</c> resource
			/// </summary>
			public const int abc_spinner_mtrl_am_alpha = 2130837554;
			
			/// <summary>
			///  Drawable <c>abc_spinner_textfield_background_material</c> resource
			/// </summary>
			public const int abc_spinner_textfield_background_material = 2130837555;
			
			/// <summary>
			///  Drawable <c>abc_switch_thumb_material</c> resource
			/// </summary>
			public const int abc_switch_thumb_material = 2130837556;
			
			/// <summary>
			///  Drawable <c>abc_switch_track_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_switch_track_mtrl_alpha = 2130837557;
			
			/// <summary>
			///  Drawable <c>abc_tab_indicator_material</c> resource
			/// </summary>
			public const int abc_tab_indicator_material = 2130837558;
			
			/// <summary>
			///  Drawable <c>abc_tab_indicator_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_tab_indicator_mtrl_alpha = 2130837559;
			
			/// <summary>
			///  Drawable <c>abc_text_cursor_material</c> resource
			/// </summary>
			public const int abc_text_cursor_material = 2130837560;
			
			/// <summary>
			///  Drawable <c>abc_textfield_activated_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_textfield_activated_mtrl_alpha = 2130837561;
			
			/// <summary>
			///  Drawable <c>abc_textfield_default_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_textfield_default_mtrl_alpha = 2130837562;
			
			/// <summary>
			///  Drawable <c>abc_textfield_search_activated_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_textfield_search_activated_mtrl_alpha = 2130837563;
			
			/// <summary>
			///  Drawable <c>abc_textfield_search_default_mtrl_alpha</c> resource
			/// </summary>
			public const int abc_textfield_search_default_mtrl_alpha = 2130837564;
			
			/// <summary>
			///  Drawable <c>abc_textfield_search_material</c> resource
			/// </summary>
			public const int abc_textfield_search_material = 2130837565;
			
			/// <summary>
			///  Drawable <c>app_home_logo</c> resource
			/// </summary>
			public const int app_home_logo = 2130837566;
			
			/// <summary>
			///  Drawable <c>ble_loader</c> resource
			/// </summary>
			public const int ble_loader = 2130837567;
			
			/// <summary>
			///  Drawable <c>burger_button</c> resource
			/// </summary>
			public const int burger_button = 2130837568;
			
			/// <summary>
			///  Drawable <c>circuit_flag</c> resource
			/// </summary>
			public const int circuit_flag = 2130837569;
			
			/// <summary>
			///  Drawable <c>circuit_locomotion_bg_arrow</c> resource
			/// </summary>
			public const int circuit_locomotion_bg_arrow = 2130837570;
			
			/// <summary>
			///  Drawable <c>circuit_tab</c> resource
			/// </summary>
			public const int circuit_tab = 2130837571;
			
			/// <summary>
			///  Drawable <c>circuit_tab_selected</c> resource
			/// </summary>
			public const int circuit_tab_selected = 2130837572;
			
			/// <summary>
			///  Drawable <c>common_full_open_on_phone</c> resource
			/// </summary>
			public const int common_full_open_on_phone = 2130837573;
			
			/// <summary>
			///  Drawable <c>common_ic_googleplayservices</c> resource
			/// </summary>
			public const int common_ic_googleplayservices = 2130837574;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_dark</c> resource
			/// </summary>
			public const int common_signin_btn_icon_dark = 2130837575;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_disabled_dark</c> resource
			/// </summary>
			public const int common_signin_btn_icon_disabled_dark = 2130837576;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_disabled_focus_dark</c> resource
			/// </summary>
			public const int common_signin_btn_icon_disabled_focus_dark = 2130837577;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_disabled_focus_light</c> resource
			/// </summary>
			public const int common_signin_btn_icon_disabled_focus_light = 2130837578;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_disabled_light</c> resource
			/// </summary>
			public const int common_signin_btn_icon_disabled_light = 2130837579;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_focus_dark</c> resource
			/// </summary>
			public const int common_signin_btn_icon_focus_dark = 2130837580;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_focus_light</c> resource
			/// </summary>
			public const int common_signin_btn_icon_focus_light = 2130837581;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_light</c> resource
			/// </summary>
			public const int common_signin_btn_icon_light = 2130837582;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_normal_dark</c> resource
			/// </summary>
			public const int common_signin_btn_icon_normal_dark = 2130837583;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_normal_light</c> resource
			/// </summary>
			public const int common_signin_btn_icon_normal_light = 2130837584;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_pressed_dark</c> resource
			/// </summary>
			public const int common_signin_btn_icon_pressed_dark = 2130837585;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_icon_pressed_light</c> resource
			/// </summary>
			public const int common_signin_btn_icon_pressed_light = 2130837586;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_dark</c> resource
			/// </summary>
			public const int common_signin_btn_text_dark = 2130837587;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_disabled_dark</c> resource
			/// </summary>
			public const int common_signin_btn_text_disabled_dark = 2130837588;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_disabled_focus_dark</c> resource
			/// </summary>
			public const int common_signin_btn_text_disabled_focus_dark = 2130837589;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_disabled_focus_light</c> resource
			/// </summary>
			public const int common_signin_btn_text_disabled_focus_light = 2130837590;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_disabled_light</c> resource
			/// </summary>
			public const int common_signin_btn_text_disabled_light = 2130837591;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_focus_dark</c> resource
			/// </summary>
			public const int common_signin_btn_text_focus_dark = 2130837592;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_focus_light</c> resource
			/// </summary>
			public const int common_signin_btn_text_focus_light = 2130837593;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_light</c> resource
			/// </summary>
			public const int common_signin_btn_text_light = 2130837594;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_normal_dark</c> resource
			/// </summary>
			public const int common_signin_btn_text_normal_dark = 2130837595;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_normal_light</c> resource
			/// </summary>
			public const int common_signin_btn_text_normal_light = 2130837596;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_pressed_dark</c> resource
			/// </summary>
			public const int common_signin_btn_text_pressed_dark = 2130837597;
			
			/// <summary>
			///  Drawable <c>common_signin_btn_text_pressed_light</c> resource
			/// </summary>
			public const int common_signin_btn_text_pressed_light = 2130837598;
			
			/// <summary>
			///  Drawable <c>credits</c> resource
			/// </summary>
			public const int credits = 2130837599;
			
			/// <summary>
			///  Drawable <c>design_fab_background</c> resource
			/// </summary>
			public const int design_fab_background = 2130837600;
			
			/// <summary>
			///  Drawable <c>design_snackbar_background</c> resource
			/// </summary>
			public const int design_snackbar_background = 2130837601;
			
			/// <summary>
			///  Drawable <c>difficulty0</c> resource
			/// </summary>
			public const int difficulty0 = 2130837602;
			
			/// <summary>
			///  Drawable <c>difficulty1</c> resource
			/// </summary>
			public const int difficulty1 = 2130837603;
			
			/// <summary>
			///  Drawable <c>difficulty2</c> resource
			/// </summary>
			public const int difficulty2 = 2130837604;
			
			/// <summary>
			///  Drawable <c>difficulty3</c> resource
			/// </summary>
			public const int difficulty3 = 2130837605;
			
			/// <summary>
			///  Drawable <c>difficulty4</c> resource
			/// </summary>
			public const int difficulty4 = 2130837606;
			
			/// <summary>
			///  Drawable <c>difficulty5</c> resource
			/// </summary>
			public const int difficulty5 = 2130837607;
			
			/// <summary>
			///  Drawable <c>difficulty6</c> resource
			/// </summary>
			public const int difficulty6 = 2130837608;
			
			/// <summary>
			///  Drawable <c>difficulty7</c> resource
			/// </summary>
			public const int difficulty7 = 2130837609;
			
			/// <summary>
			///  Drawable <c>difficulty8</c> resource
			/// </summary>
			public const int difficulty8 = 2130837610;
			
			/// <summary>
			///  Drawable <c>difficulty9</c> resource
			/// </summary>
			public const int difficulty9 = 2130837611;
			
			/// <summary>
			///  Drawable <c>ic_action_1</c> resource
			/// </summary>
			public const int ic_action_1 = 2130837612;
			
			/// <summary>
			///  Drawable <c>ic_action_11</c> resource
			/// </summary>
			public const int ic_action_11 = 2130837613;
			
			/// <summary>
			///  Drawable <c>ic_action_13</c> resource
			/// </summary>
			public const int ic_action_13 = 2130837614;
			
			/// <summary>
			///  Drawable <c>ic_action_14</c> resource
			/// </summary>
			public const int ic_action_14 = 2130837615;
			
			/// <summary>
			///  Drawable <c>ic_action_15</c> resource
			/// </summary>
			public const int ic_action_15 = 2130837616;
			
			/// <summary>
			///  Drawable <c>ic_action_17</c> resource
			/// </summary>
			public const int ic_action_17 = 2130837617;
			
			/// <summary>
			///  Drawable <c>ic_action_18</c> resource
			/// </summary>
			public const int ic_action_18 = 2130837618;
			
			/// <summary>
			///  Drawable <c>ic_action_19</c> resource
			/// </summary>
			public const int ic_action_19 = 2130837619;
			
			/// <summary>
			///  Drawable <c>ic_action_2</c> resource
			/// </summary>
			public const int ic_action_2 = 2130837620;
			
			/// <summary>
			///  Drawable <c>ic_action_20</c> resource
			/// </summary>
			public const int ic_action_20 = 2130837621;
			
			/// <summary>
			///  Drawable <c>ic_action_3</c> resource
			/// </summary>
			public const int ic_action_3 = 2130837622;
			
			/// <summary>
			///  Drawable <c>ic_action_4</c> resource
			/// </summary>
			public const int ic_action_4 = 2130837623;
			
			/// <summary>
			///  Drawable <c>ic_action_5</c> resource
			/// </summary>
			public const int ic_action_5 = 2130837624;
			
			/// <summary>
			///  Drawable <c>ic_action_6</c> resource
			/// </summary>
			public const int ic_action_6 = 2130837625;
			
			/// <summary>
			///  Drawable <c>ic_action_8</c> resource
			/// </summary>
			public const int ic_action_8 = 2130837626;
			
			/// <summary>
			///  Drawable <c>ic_action_accept</c> resource
			/// </summary>
			public const int ic_action_accept = 2130837627;
			
			/// <summary>
			///  Drawable <c>ic_action_action_search</c> resource
			/// </summary>
			public const int ic_action_action_search = 2130837628;
			
			/// <summary>
			///  Drawable <c>ic_action_camera</c> resource
			/// </summary>
			public const int ic_action_camera = 2130837629;
			
			/// <summary>
			///  Drawable <c>ic_action_cancel</c> resource
			/// </summary>
			public const int ic_action_cancel = 2130837630;
			
			/// <summary>
			///  Drawable <c>ic_action_content_clear</c> resource
			/// </summary>
			public const int ic_action_content_clear = 2130837631;
			
			/// <summary>
			///  Drawable <c>ic_action_delete</c> resource
			/// </summary>
			public const int ic_action_delete = 2130837632;
			
			/// <summary>
			///  Drawable <c>ic_action_image_flash_off</c> resource
			/// </summary>
			public const int ic_action_image_flash_off = 2130837633;
			
			/// <summary>
			///  Drawable <c>ic_action_image_flash_on</c> resource
			/// </summary>
			public const int ic_action_image_flash_on = 2130837634;
			
			/// <summary>
			///  Drawable <c>ic_action_quiz_answer_checked</c> resource
			/// </summary>
			public const int ic_action_quiz_answer_checked = 2130837635;
			
			/// <summary>
			///  Drawable <c>ic_action_quiz_answer_unchecked</c> resource
			/// </summary>
			public const int ic_action_quiz_answer_unchecked = 2130837636;
			
			/// <summary>
			///  Drawable <c>ic_action_share</c> resource
			/// </summary>
			public const int ic_action_share = 2130837637;
			
			/// <summary>
			///  Drawable <c>ic_action_switch_camera</c> resource
			/// </summary>
			public const int ic_action_switch_camera = 2130837638;
			
			/// <summary>
			///  Drawable <c>ic_apps_white_48dp</c> resource
			/// </summary>
			public const int ic_apps_white_48dp = 2130837639;
			
			/// <summary>
			///  Drawable <c>ic_arrow</c> resource
			/// </summary>
			public const int ic_arrow = 2130837640;
			
			/// <summary>
			///  Drawable <c>ic_ble_loader_1</c> resource
			/// </summary>
			public const int ic_ble_loader_1 = 2130837641;
			
			/// <summary>
			///  Drawable <c>ic_ble_loader_2</c> resource
			/// </summary>
			public const int ic_ble_loader_2 = 2130837642;
			
			/// <summary>
			///  Drawable <c>ic_ble_loader_3</c> resource
			/// </summary>
			public const int ic_ble_loader_3 = 2130837643;
			
			/// <summary>
			///  Drawable <c>ic_bluetooth_searching_white_48dp</c> resource
			/// </summary>
			public const int ic_bluetooth_searching_white_48dp = 2130837644;
			
			/// <summary>
			///  Drawable <c>ic_button_go</c> resource
			/// </summary>
			public const int ic_button_go = 2130837645;
			
			/// <summary>
			///  Drawable <c>ic_cast_dark</c> resource
			/// </summary>
			public const int ic_cast_dark = 2130837646;

			/// <summary>
			///  Drawable <c>ic_cast_disabled_light</c> resource
			/// </summary>
			public const int ic_cast_disabled_light = 2130837647;
			
			/// <summary>
			///  Drawable <c>ic_cast_light</c> resource
			/// </summary>
			public const int ic_cast_light = 2130837648;
			
			/// <summary>
			///  Drawable <c>ic_cast_off_light</c> resource
			/// </summary>
			public const int ic_cast_off_light = 2130837649;
			
			/// <summary>
			///  Drawable <c>ic_cast_on_0_light</c> resource
			/// </summary>
			public const int ic_cast_on_0_light = 2130837650;
			
			/// <summary>
			///  Drawable <c>ic_cast_on_1_light</c> resource
			/// </summary>
			public const int ic_cast_on_1_light = 2130837651;
			
			/// <summary>
			///  Drawable <c>ic_cast_on_2_light</c> resource
			/// </summary>
			public const int ic_cast_on_2_light = 2130837652;
			
			/// <summary>
			///  Drawable <c>ic_cast_on_light</c> resource
			/// </summary>
			public const int ic_cast_on_light = 2130837653;
			
			/// <summary>
			///  Drawable <c>ic_check</c> resource
			/// </summary>
			public const int ic_check = 2130837654;
			
			/// <summary>
			///  Drawable <c>ic_chevron_left_white_48dp</c> resource
			/// </summary>
			public const int ic_chevron_left_white_48dp = 2130837655;
			
			/// <summary>
			///  Drawable <c>ic_chevron_right_white_48dp</c> resource
			/// </summary>
			public const int ic_chevron_right_white_48dp = 2130837656;
			
			/// <summary>
			///  Drawable <c>ic_chrono</c> resource
			/// </summary>
			public const int ic_chrono = 2130837657;
			
			/// <summary>
			///  Drawable <c>ic_chrono_check</c> resource
			/// </summary>
			public const int ic_chrono_check = 2130837658;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_background_bike</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_background_bike = 2130837659;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_background_boat</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_background_boat = 2130837660;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_background_car</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_background_car = 2130837661;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_background_horse</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_background_horse = 2130837662;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_background_moto</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_background_moto = 2130837663;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_background_paramotor</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_background_paramotor = 2130837664;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_background_plane</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_background_plane = 2130837665;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_background_walk</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_background_walk = 2130837666;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_bike</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_bike = 2130837667;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_boat</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_boat = 2130837668;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_car</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_car = 2130837669;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_horse</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_horse = 2130837670;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_moto</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_moto = 2130837671;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_paramotor</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_paramotor = 2130837672;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_plane</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_plane = 2130837673;
			
			/// <summary>
			///  Drawable <c>ic_circuit_locomotion_walk</c> resource
			/// </summary>
			public const int ic_circuit_locomotion_walk = 2130837674;
			
			/// <summary>
			///  Drawable <c>ic_circuit_type_background_campaign</c> resource
			/// </summary>
			public const int ic_circuit_type_background_campaign = 2130837675;
			
			/// <summary>
			///  Drawable <c>ic_circuit_type_background_catography</c> resource
			/// </summary>
			public const int ic_circuit_type_background_catography = 2130837676;
			
			/// <summary>
			///  Drawable <c>ic_circuit_type_background_city</c> resource
			/// </summary>
			public const int ic_circuit_type_background_city = 2130837677;
			
			/// <summary>
			///  Drawable <c>ic_circuit_type_background_cloud</c> resource
			/// </summary>
			public const int ic_circuit_type_background_cloud = 2130837678;
			
			/// <summary>
			///  Drawable <c>ic_circuit_type_background_forest</c> resource
			/// </summary>
			public const int ic_circuit_type_background_forest = 2130837679;
			
			/// <summary>
			///  Drawable <c>ic_circuit_type_background_mountain</c> resource
			/// </summary>
			public const int ic_circuit_type_background_mountain = 2130837680;
			
			/// <summary>
			///  Drawable <c>ic_circuits_summary_section_arrow</c> resource
			/// </summary>
			public const int ic_circuits_summary_section_arrow = 2130837681;
			
			/// <summary>
			///  Drawable <c>ic_cloud_done_white_48dp</c> resource
			/// </summary>
			public const int ic_cloud_done_white_48dp = 2130837682;
			
			/// <summary>
			///  Drawable <c>ic_cloud_download_white_48dp</c> resource
			/// </summary>
			public const int ic_cloud_download_white_48dp = 2130837683;
			
			/// <summary>
			///  Drawable <c>ic_contact</c> resource
			/// </summary>
			public const int ic_contact = 2130837684;
			
			/// <summary>
			///  Drawable <c>ic_credits</c> resource
			/// </summary>
			public const int ic_credits = 2130837685;
			
			/// <summary>
			///  Drawable <c>ic_delete_white_48dp</c> resource
			/// </summary>
			public const int ic_delete_white_48dp = 2130837686;
			
			/// <summary>
			///  Drawable <c>ic_done_white_48dp</c> resource
			/// </summary>
			public const int ic_done_white_48dp = 2130837687;
			
			/// <summary>
			///  Drawable <c>ic_encyclopedia</c> resource
			/// </summary>
			public const int ic_encyclopedia = 2130837688;
			
			/// <summary>
			///  Drawable <c>ic_favorite_off</c> resource
			/// </summary>
			public const int ic_favorite_off = 2130837689;
			
			/// <summary>
			///  Drawable <c>ic_favorite_on</c> resource
			/// </summary>
			public const int ic_favorite_on = 2130837690;
			
			/// <summary>
			///  Drawable <c>ic_file_download_white_48dp</c> resource
			/// </summary>
			public const int ic_file_download_white_48dp = 2130837691;
			
			/// <summary>
			///  Drawable <c>ic_flash_qrcode</c> resource
			/// </summary>
			public const int ic_flash_qrcode = 2130837692;
			
			/// <summary>
			///  Drawable <c>ic_launcher</c> resource
			/// </summary>
			public const int ic_launcher = 2130837693;
			
			/// <summary>
			///  Drawable <c>ic_map</c> resource
			/// </summary>
			public const int ic_map = 2130837694;
			
			/// <summary>
			///  Drawable <c>ic_media_pause</c> resource
			/// </summary>
			public const int ic_media_pause = 2130837695;
			
			/// <summary>
			///  Drawable <c>ic_media_play</c> resource
			/// </summary>
			public const int ic_media_play = 2130837696;
			
			/// <summary>
			///  Drawable <c>ic_media_route_disabled_mono_dark</c> resource
			/// </summary>
			public const int ic_media_route_disabled_mono_dark = 2130837697;
			
			/// <summary>
			///  Drawable <c>ic_media_route_off_mono_dark</c> resource
			/// </summary>
			public const int ic_media_route_off_mono_dark = 2130837698;
			
			/// <summary>
			///  Drawable <c>ic_media_route_on_0_mono_dark</c> resource
			/// </summary>
			public const int ic_media_route_on_0_mono_dark = 2130837699;
			
			/// <summary>
			///  Drawable <c>ic_media_route_on_1_mono_dark</c> resource
			/// </summary>
			public const int ic_media_route_on_1_mono_dark = 2130837700;
			
			/// <summary>
			///  Drawable <c>ic_media_route_on_2_mono_dark</c> resource
			/// </summary>
			public const int ic_media_route_on_2_mono_dark = 2130837701;
			
			/// <summary>
			///  Drawable <c>ic_media_route_on_mono_dark</c> resource
			/// </summary>
			public const int ic_media_route_on_mono_dark = 2130837702;
			
			/// <summary>
			///  Drawable <c>ic_menu_list</c> resource
			/// </summary>
			public const int ic_menu_list = 2130837703;
			
			/// <summary>
			///  Drawable <c>ic_menu_map</c> resource
			/// </summary>
			public const int ic_menu_map = 2130837704;
			
			/// <summary>
			///  Drawable <c>ic_menu_refine</c> resource
			/// </summary>
			public const int ic_menu_refine = 2130837705;
			
			/// <summary>
			///  Drawable <c>ic_menu_refine_on</c> resource
			/// </summary>
			public const int ic_menu_refine_on = 2130837706;
			
			/// <summary>
			///  Drawable <c>ic_navigation_drawer</c> resource
			/// </summary>
			public const int ic_navigation_drawer = 2130837707;
			
			/// <summary>
			///  Drawable <c>ic_nfc_white_48dp</c> resource
			/// </summary>
			public const int ic_nfc_white_48dp = 2130837708;
			
			/// <summary>
			///  Drawable <c>ic_notification</c> resource
			/// </summary>
			public const int ic_notification = 2130837709;
			
			/// <summary>
			///  Drawable <c>ic_pause_dark</c> resource
			/// </summary>
			public const int ic_pause_dark = 2130837710;
			
			/// <summary>
			///  Drawable <c>ic_pause_light</c> resource
			/// </summary>
			public const int ic_pause_light = 2130837711;
			
			/// <summary>
			///  Drawable <c>ic_pin_step_guidance</c> resource
			/// </summary>
			public const int ic_pin_step_guidance = 2130837712;
			
			/// <summary>
			///  Drawable <c>ic_play_dark</c> resource
			/// </summary>
			public const int ic_play_dark = 2130837713;
			
			/// <summary>
			///  Drawable <c>ic_play_light</c> resource
			/// </summary>
			public const int ic_play_light = 2130837714;
			
			/// <summary>
			///  Drawable <c>ic_refresh_white_48dp</c> resource
			/// </summary>
			public const int ic_refresh_white_48dp = 2130837715;
			
			/// <summary>
			///  Drawable <c>ic_reminder</c> resource
			/// </summary>
			public const int ic_reminder = 2130837716;
			
			/// <summary>
			///  Drawable <c>ic_report_problem_white_48dp</c> resource
			/// </summary>
			public const int ic_report_problem_white_48dp = 2130837717;
			
			/// <summary>
			///  Drawable <c>ic_route</c> resource
			/// </summary>
			public const int ic_route = 2130837718;
			
			/// <summary>
			///  Drawable <c>ic_send_white_48dp</c> resource
			/// </summary>
			public const int ic_send_white_48dp = 2130837719;
			
			/// <summary>
			///  Drawable <c>ic_setting_dark</c> resource
			/// </summary>
			public const int ic_setting_dark = 2130837720;
			
			/// <summary>
			///  Drawable <c>ic_setting_light</c> resource
			/// </summary>
			public const int ic_setting_light = 2130837721;
			
			/// <summary>
			///  Drawable <c>ic_share</c> resource
			/// </summary>
			public const int ic_share = 2130837722;
			
			/// <summary>
			///  Drawable <c>ic_step</c> resource
			/// </summary>
			public const int ic_step = 2130837723;
			
			/// <summary>
			///  Drawable <c>ic_step_guidance</c> resource
			/// </summary>
			public const int ic_step_guidance = 2130837724;
			
			/// <summary>
			///  Drawable <c>ic_temp_1</c> resource
			/// </summary>
			public const int ic_temp_1 = 2130837725;
			
			/// <summary>
			///  Drawable <c>ic_temp_2</c> resource
			/// </summary>
			public const int ic_temp_2 = 2130837726;
			
			/// <summary>
			///  Drawable <c>ic_temp_3</c> resource
			/// </summary>
			public const int ic_temp_3 = 2130837727;
			
			/// <summary>
			///  Drawable <c>ic_unchek</c> resource
			/// </summary>
			public const int ic_unchek = 2130837728;
			
			/// <summary>
			///  Drawable <c>Icon</c> resource
			/// </summary>
			public const int Icon = 2130837729;
			
			/// <summary>
			///  Drawable <c>list_selector</c> resource
			/// </summary>
			public const int list_selector = 2130837730;
			
			/// <summary>
			///  Drawable <c>loading_drawable</c> resource
			/// </summary>
			public const int loading_drawable = 2130837731;
			
			/// <summary>
			///  Drawable <c>mr_ic_cast_dark</c> resource
			/// </summary>
			public const int mr_ic_cast_dark = 2130837732;
			
			/// <summary>
			///  Drawable <c>mr_ic_cast_light</c> resource
			/// </summary>
			public const int mr_ic_cast_light = 2130837733;
			
			/// <summary>
			///  Drawable <c>mr_ic_media_route_connecting_mono_dark</c> resource
			/// </summary>
			public const int mr_ic_media_route_connecting_mono_dark = 2130837734;
			
			/// <summary>
			///  Drawable <c>mr_ic_media_route_connecting_mono_light</c> resource
			/// </summary>
			public const int mr_ic_media_route_connecting_mono_light = 2130837735;
			
			/// <summary>
			///  Drawable <c>mr_ic_media_route_mono_dark</c> resource
			/// </summary>
			public const int mr_ic_media_route_mono_dark = 2130837736;
			
			/// <summary>
			///  Drawable <c>mr_ic_media_route_mono_light</c> resource
			/// </summary>
			public const int mr_ic_media_route_mono_light = 2130837737;
			
			/// <summary>
			///  Drawable <c>mr_ic_pause_dark</c> resource
			/// </summary>
			public const int mr_ic_pause_dark = 2130837738;
			
			/// <summary>
			///  Drawable <c>mr_ic_pause_light</c> resource
			/// </summary>
			public const int mr_ic_pause_light = 2130837739;
			
			/// <summary>
			///  Drawable <c>mr_ic_play_dark</c> resource
			/// </summary>
			public const int mr_ic_play_dark = 2130837740;
			
			/// <summary>
			///  Drawable <c>mr_ic_play_light</c> resource
			/// </summary>
			public const int mr_ic_play_light = 2130837741;
			
			/// <summary>
			///  Drawable <c>mr_ic_settings_dark</c> resource
			/// </summary>
			public const int mr_ic_settings_dark = 2130837742;
			
			/// <summary>
			///  Drawable <c>mr_ic_settings_light</c> resource
			/// </summary>
			public const int mr_ic_settings_light = 2130837743;

			/// <summary>
			///  Drawable <c>notification_template_icon_bg</c> resource
			/// </summary>
			public const int notification_template_icon_bg = 2130837751;

			/// <summary>
			///  Drawable <c>powered_by_google_dark</c> resource
			/// </summary>
			public const int powered_by_google_dark = 2130837744;
			
			/// <summary>
			///  Drawable <c>powered_by_google_light</c> resource
			/// </summary>
			public const int powered_by_google_light = 2130837745;
			
			/// <summary>
			///  Drawable <c>preload_button_icon</c> resource
			/// </summary>
			public const int preload_button_icon = 2130837746;
			
			/// <summary>
			///  Drawable <c>qrcode_background</c> resource
			/// </summary>
			public const int qrcode_background = 2130837747;
			
			/// <summary>
			///  Drawable <c>rond_plein</c> resource
			/// </summary>
			public const int rond_plein = 2130837748;
			
			/// <summary>
			///  Drawable <c>rond_vide</c> resource
			/// </summary>
			public const int rond_vide = 2130837749;
			
			/// <summary>
			///  Drawable <c>splashscreen</c> resource
			/// </summary>
			public const int splashscreen = 2130837750;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		/// <summary>
		///  Resource IDs
		/// </summary>
		public partial class Id {
			
			/// <summary>
			///  Id <c>action0</c> resource
			/// </summary>
			public const int action0 = 2131493129;
			
			/// <summary>
			///  Id <c>action_bar</c> resource
			/// </summary>
			public const int action_bar = 2131492955;
			
			/// <summary>
			///  Id <c>action_bar_activity_content</c> resource
			/// </summary>
			public const int action_bar_activity_content = 2131492865;
			
			/// <summary>
			///  Id <c>action_bar_container</c> resource
			/// </summary>
			public const int action_bar_container = 2131492954;
			
			/// <summary>
			///  Id <c>action_bar_root</c> resource
			/// </summary>
			public const int action_bar_root = 2131492950;
			
			/// <summary>
			///  Id <c>action_bar_spinner</c> resource
			/// </summary>
			public const int action_bar_spinner = 2131492866;
			
			/// <summary>
			///  Id <c>action_bar_title</c> resource
			/// </summary>
			public const int action_bar_title = 2131492926;

			/// <summary>
			///  Id <c>action_bar_subtitle</c> resource
			/// </summary>
			public const int action_bar_subtitle = 2131492927;

			/// <summary>
			///  Id <c>action_categories_layout</c> resource
			/// </summary>
			public const int action_categories_layout = 2131493145;
			
			/// <summary>
			///  Id <c>action_categories_widget</c> resource
			/// </summary>
			public const int action_categories_widget = 2131493104;
			
			/// <summary>
			///  Id <c>action_context_bar</c> resource
			/// </summary>
			public const int action_context_bar = 2131492956;
			
			/// <summary>
			///  Id <c>action_divider</c> resource
			/// </summary>
			public const int action_divider = 2131493133;
			
			/// <summary>
			///  Id <c>action_menu_divider</c> resource
			/// </summary>
			public const int action_menu_divider = 2131492867;
			
			/// <summary>
			///  Id <c>action_menu_presenter</c> resource
			/// </summary>
			public const int action_menu_presenter = 2131492868;
			
			/// <summary>
			///  Id <c>action_mode_bar</c> resource
			/// </summary>
			public const int action_mode_bar = 2131492952;
			
			/// <summary>
			///  Id <c>action_mode_bar_stub</c> resource
			/// </summary>
			public const int action_mode_bar_stub = 2131492951;
			
			/// <summary>
			///  Id <c>action_mode_close_button</c> resource
			/// </summary>
			public const int action_mode_close_button = 2131492928;
			
			/// <summary>
			///  Id <c>activity_chooser_view_content</c> resource
			/// </summary>
			public const int activity_chooser_view_content = 2131492929;
			
			/// <summary>
			///  Id <c>adjust_height</c> resource
			/// </summary>
			public const int adjust_height = 2131492880;
			
			/// <summary>
			///  Id <c>adjust_width</c> resource
			/// </summary>
			public const int adjust_width = 2131492881;
			
			/// <summary>
			///  Id <c>alertTitle</c> resource
			/// </summary>
			public const int alertTitle = 2131492939;
			
			/// <summary>
			///  Id <c>always</c> resource
			/// </summary>
			public const int always = 2131492898;
			
			/// <summary>
			///  Id <c>answer_edittext</c> resource
			/// </summary>
			public const int answer_edittext = 2131493071;
			
			/// <summary>
			///  Id <c>answers_layout</c> resource
			/// </summary>
			public const int answers_layout = 2131493069;
			
			/// <summary>
			///  Id <c>area_distance_textview</c> resource
			/// </summary>
			public const int area_distance_textview = 2131493022;
			
			/// <summary>
			///  Id <c>arrow_imageview</c> resource
			/// </summary>
			public const int arrow_imageview = 2131493023;
			
			/// <summary>
			///  Id <c>art</c> resource
			/// </summary>
			public const int art = 2131493121;
			
			/// <summary>
			///  Id <c>author_textview</c> resource
			/// </summary>
			public const int author_textview = 2131493009;
			
			/// <summary>
			///  Id <c>background_framelayout</c> resource
			/// </summary>
			public const int background_framelayout = 2131493024;
			
			/// <summary>
			///  Id <c>background_imageview</c> resource
			/// </summary>
			public const int background_imageview = 2131492972;
			
			/// <summary>
			///  Id <c>background_layout</c> resource
			/// </summary>
			public const int background_layout = 2131493033;
			
			/// <summary>
			///  Id <c>background_menu_imageview</c> resource
			/// </summary>
			public const int background_menu_imageview = 2131492975;
			
			/// <summary>
			///  Id <c>begin_button</c> resource
			/// </summary>
			public const int begin_button = 2131493097;
			
			/// <summary>
			///  Id <c>begin_textview</c> resource
			/// </summary>
			public const int begin_textview = 2131493096;
			
			/// <summary>
			///  Id <c>beginning</c> resource
			/// </summary>
			public const int beginning = 2131492895;
			
			/// <summary>
			///  Id <c>beta_textview</c> resource
			/// </summary>
			public const int beta_textview = 2131493017;
			
			/// <summary>
			///  Id <c>bottom</c> resource
			/// </summary>
			public const int bottom = 2131492910;
			
			/// <summary>
			///  Id <c>brief_textview</c> resource
			/// </summary>
			public const int brief_textview = 2131493035;
			
			/// <summary>
			///  Id <c>buttonPanel</c> resource
			/// </summary>
			public const int buttonPanel = 2131492945;
			
			/// <summary>
			///  Id <c>buttons</c> resource
			/// </summary>
			public const int buttons = 2131493126;
			
			/// <summary>
			///  Id <c>buttons_linearlayout</c> resource
			/// </summary>
			public const int buttons_linearlayout = 2131493078;
			
			/// <summary>
			///  Id <c>cancel_action</c> resource
			/// </summary>
			public const int cancel_action = 2131493130;
			
			/// <summary>
			///  Id <c>cancel_textview</c> resource
			/// </summary>
			public const int cancel_textview = 2131493092;
			
			/// <summary>
			///  Id <c>cancel_view</c> resource
			/// </summary>
			public const int cancel_view = 2131493091;
			
			/// <summary>
			///  Id <c>card_view</c> resource
			/// </summary>
			public const int card_view = 2131492992;
			
			/// <summary>
			///  Id <c>carousel_progress_bar</c> resource
			/// </summary>
			public const int carousel_progress_bar = 2131493102;
			
			/// <summary>
			///  Id <c>center</c> resource
			/// </summary>
			public const int center = 2131492911;
			
			/// <summary>
			///  Id <c>center_horizontal</c> resource
			/// </summary>
			public const int center_horizontal = 2131492912;
			
			/// <summary>
			///  Id <c>center_vertical</c> resource
			/// </summary>
			public const int center_vertical = 2131492913;
			
			/// <summary>
			///  Id <c>checkbox</c> resource
			/// </summary>
			public const int checkbox = 2131492947;
			
			/// <summary>
			///  Id <c>checked_imageview</c> resource
			/// </summary>
			public const int checked_imageview = 2131493040;
			
			/// <summary>
			///  Id <c>chronometer</c> resource
			/// </summary>
			public const int chronometer = 2131493136;
			
			/// <summary>
			///  Id <c>clip_horizontal</c> resource
			/// </summary>
			public const int clip_horizontal = 2131492919;
			
			/// <summary>
			///  Id <c>clip_vertical</c> resource
			/// </summary>
			public const int clip_vertical = 2131492920;
			
			/// <summary>
			///  Id <c>collapseActionView</c> resource
			/// </summary>
			public const int collapseActionView = 2131492899;
			
			/// <summary>
			///  Id <c>conclusion_layout</c> resource
			/// </summary>
			public const int conclusion_layout = 2131493058;
			
			/// <summary>
			///  Id <c>conclusion_textview</c> resource
			/// </summary>
			public const int conclusion_textview = 2131493060;
			
			/// <summary>
			///  Id <c>contentFrame</c> resource
			/// </summary>
			public const int contentFrame = 2131493147;
			
			/// <summary>
			///  Id <c>contentPanel</c> resource
			/// </summary>
			public const int contentPanel = 2131492940;
			
			/// <summary>
			///  Id <c>content_frame</c> resource
			/// </summary>
			public const int content_frame = 2131492974;
			
			/// <summary>
			///  Id <c>content_linearlayout</c> resource
			/// </summary>
			public const int content_linearlayout = 2131493044;
			
			/// <summary>
			///  Id <c>content_view_container</c> resource
			/// </summary>
			public const int content_view_container = 2131493063;
			
			/// <summary>
			///  Id <c>custom</c> resource
			/// </summary>
			public const int custom = 2131492944;
			
			/// <summary>
			///  Id <c>customPanel</c> resource
			/// </summary>
			public const int customPanel = 2131492943;
			
			/// <summary>
			///  Id <c>custom_period_switch</c> resource
			/// </summary>
			public const int custom_period_switch = 2131493094;
			
			/// <summary>
			///  Id <c>date_pickers_container</c> resource
			/// </summary>
			public const int date_pickers_container = 2131493095;
			
			/// <summary>
			///  Id <c>date_textview</c> resource
			/// </summary>
			public const int date_textview = 2131493041;
			
			/// <summary>
			///  Id <c>decor_content_parent</c> resource
			/// </summary>
			public const int decor_content_parent = 2131492953;
			
			/// <summary>
			///  Id <c>default_activity_button</c> resource
			/// </summary>
			public const int default_activity_button = 2131492932;
			
			/// <summary>
			///  Id <c>default_control_frame</c> resource
			/// </summary>
			public const int default_control_frame = 2131493120;
			
			/// <summary>
			///  Id <c>delete_imagebutton</c> resource
			/// </summary>
			public const int delete_imagebutton = 2131493025;
			
			/// <summary>
			///  Id <c>description_textview</c> resource
			/// </summary>
			public const int description_textview = 2131493050;
			
			/// <summary>
			///  Id <c>description_webview</c> resource
			/// </summary>
			public const int description_webview = 2131493064;
			
			/// <summary>
			///  Id <c>description_webview_container</c> resource
			/// </summary>
			public const int description_webview_container = 2131493108;
			
			/// <summary>
			///  Id <c>diffenrece_in_height_label</c> resource
			/// </summary>
			public const int diffenrece_in_height_label = 2131493011;
			
			/// <summary>
			///  Id <c>difference_in_height_textview</c> resource
			/// </summary>
			public const int difference_in_height_textview = 2131493014;
			
			/// <summary>
			///  Id <c>difficulty_imageview</c> resource
			/// </summary>
			public const int difficulty_imageview = 2131493013;
			
			/// <summary>
			///  Id <c>difficulty_label</c> resource
			/// </summary>
			public const int difficulty_label = 2131493010;
			
			/// <summary>
			///  Id <c>difficulty_valuetext_textview</c> resource
			/// </summary>
			public const int difficulty_valuetext_textview = 2131493084;
			
			/// <summary>
			///  Id <c>disableHome</c> resource
			/// </summary>
			public const int disableHome = 2131492884;
			
			/// <summary>
			///  Id <c>disconnect</c> resource
			/// </summary>
			public const int disconnect = 2131493127;
			
			/// <summary>
			///  Id <c>distance_textview</c> resource
			/// </summary>
			public const int distance_textview = 2131493038;
			
			/// <summary>
			///  Id <c>drawer_layout</c> resource
			/// </summary>
			public const int drawer_layout = 2131492973;
			
			/// <summary>
			///  Id <c>duration_label</c> resource
			/// </summary>
			public const int duration_label = 2131493012;
			
			/// <summary>
			///  Id <c>duration_textview</c> resource
			/// </summary>
			public const int duration_textview = 2131493015;
			
			/// <summary>
			///  Id <c>edit_query</c> resource
			/// </summary>
			public const int edit_query = 2131492957;
			
			/// <summary>
			///  Id <c>editor_container</c> resource
			/// </summary>
			public const int editor_container = 2131493029;
			
			/// <summary>
			///  Id <c>empty_textview</c> resource
			/// </summary>
			public const int empty_textview = 2131493086;
			
			/// <summary>
			///  Id <c>end</c> resource
			/// </summary>
			public const int end = 2131492896;
			
			/// <summary>
			///  Id <c>end_button</c> resource
			/// </summary>
			public const int end_button = 2131493099;
			
			/// <summary>
			///  Id <c>end_padder</c> resource
			/// </summary>
			public const int end_padder = 2131493141;
			
			/// <summary>
			///  Id <c>end_textview</c> resource
			/// </summary>
			public const int end_textview = 2131493098;
			
			/// <summary>
			///  Id <c>enterAlways</c> resource
			/// </summary>
			public const int enterAlways = 2131492904;
			
			/// <summary>
			///  Id <c>enterAlwaysCollapsed</c> resource
			/// </summary>
			public const int enterAlwaysCollapsed = 2131492905;
			
			/// <summary>
			///  Id <c>error_textview</c> resource
			/// </summary>
			public const int error_textview = 2131493031;
			
			/// <summary>
			///  Id <c>exitUntilCollapsed</c> resource
			/// </summary>
			public const int exitUntilCollapsed = 2131492906;
			
			/// <summary>
			///  Id <c>expand_activities_button</c> resource
			/// </summary>
			public const int expand_activities_button = 2131492930;
			
			/// <summary>
			///  Id <c>expanded_menu</c> resource
			/// </summary>
			public const int expanded_menu = 2131492946;
			
			/// <summary>
			///  Id <c>fill</c> resource
			/// </summary>
			public const int fill = 2131492921;
			
			/// <summary>
			///  Id <c>fill_horizontal</c> resource
			/// </summary>
			public const int fill_horizontal = 2131492922;
			
			/// <summary>
			///  Id <c>fill_vertical</c> resource
			/// </summary>
			public const int fill_vertical = 2131492914;
			
			/// <summary>
			///  Id <c>filters_container</c> resource
			/// </summary>
			public const int filters_container = 2131492979;
			
			/// <summary>
			///  Id <c>filters_separator</c> resource
			/// </summary>
			public const int filters_separator = 2131492980;
			
			/// <summary>
			///  Id <c>final_range_progress_view</c> resource
			/// </summary>
			public const int final_range_progress_view = 2131493057;
			
			/// <summary>
			///  Id <c>fixed</c> resource
			/// </summary>
			public const int @fixed = 2131492924;
			
			/// <summary>
			///  Id <c>flag_imageview</c> resource
			/// </summary>
			public const int flag_imageview = 2131493021;
			
			/// <summary>
			///  Id <c>flash_imageview</c> resource
			/// </summary>
			public const int flash_imageview = 2131493003;
			
			/// <summary>
			///  Id <c>footer</c> resource
			/// </summary>
			public const int footer = 2131493103;
			
			/// <summary>
			///  Id <c>fragment_container</c> resource
			/// </summary>
			public const int fragment_container = 2131492977;
			
			/// <summary>
			///  Id <c>framelayout</c> resource
			/// </summary>
			public const int framelayout = 2131493067;
			
			/// <summary>
			///  Id <c>gallery</c> resource
			/// </summary>
			public const int gallery = 2131493066;
			
			/// <summary>
			///  Id <c>game_layout</c> resource
			/// </summary>
			public const int game_layout = 2131493052;
			
			/// <summary>
			///  Id <c>go_button_layout</c> resource
			/// </summary>
			public const int go_button_layout = 2131493051;
			
			/// <summary>
			///  Id <c>header</c> resource
			/// </summary>
			public const int header = 2131493100;
			
			/// <summary>
			///  Id <c>header_container</c> resource
			/// </summary>
			public const int header_container = 2131493106;
			
			/// <summary>
			///  Id <c>helptext_textview</c> resource
			/// </summary>
			public const int helptext_textview = 2131493028;
			
			/// <summary>
			///  Id <c>home</c> resource
			/// </summary>
			public const int home = 2131492869;
			
			/// <summary>
			///  Id <c>homeAsUp</c> resource
			/// </summary>
			public const int homeAsUp = 2131492885;
			
			/// <summary>
			///  Id <c>hybrid</c> resource
			/// </summary>
			public const int hybrid = 2131492875;
			
			/// <summary>
			///  Id <c>icon</c> resource
			/// </summary>
			public const int icon = 2131492934;
			
			/// <summary>
			///  Id <c>icon_framelayout</c> resource
			/// </summary>
			public const int icon_framelayout = 2131493042;
			
			/// <summary>
			///  Id <c>icon_imageview</c> resource
			/// </summary>
			public const int icon_imageview = 2131493000;
			
			/// <summary>
			///  Id <c>ifRoom</c> resource
			/// </summary>
			public const int ifRoom = 2131492900;
			
			/// <summary>
			///  Id <c>image</c> resource
			/// </summary>
			public const int image = 2131492931;
			
			/// <summary>
			///  Id <c>images_container</c> resource
			/// </summary>
			public const int images_container = 2131493034;
			
			/// <summary>
			///  Id <c>imageview</c> resource
			/// </summary>
			public const int imageview = 2131492986;
			
			/// <summary>
			///  Id <c>info</c> resource
			/// </summary>
			public const int info = 2131493140;
			
			/// <summary>
			///  Id <c>instruction_textview</c> resource
			/// </summary>
			public const int instruction_textview = 2131493039;
			
			/// <summary>
			///  Id <c>item_touch_helper_previous_elevation</c> resource
			/// </summary>
			public const int item_touch_helper_previous_elevation = 2131492864;
			
			/// <summary>
			///  Id <c>journee_textview</c> resource
			/// </summary>
			public const int journee_textview = 2131492993;
			
			/// <summary>
			///  Id <c>label_textview</c> resource
			/// </summary>
			public const int label_textview = 2131493027;
			
			/// <summary>
			///  Id <c>left</c> resource
			/// </summary>
			public const int left = 2131492915;
			
			/// <summary>
			///  Id <c>left_drawer</c> resource
			/// </summary>
			public const int left_drawer = 2131492976;
			
			/// <summary>
			///  Id <c>length_textview</c> resource
			/// </summary>
			public const int length_textview = 2131493006;
			
			/// <summary>
			///  Id <c>line1</c> resource
			/// </summary>
			public const int line1 = 2131493134;
			
			/// <summary>
			///  Id <c>line3</c> resource
			/// </summary>
			public const int line3 = 2131493138;
			
			/// <summary>
			///  Id <c>linearlayout</c> resource
			/// </summary>
			public const int linearlayout = 2131493036;
			
			/// <summary>
			///  Id <c>linearlayout_buttons</c> resource
			/// </summary>
			public const int linearlayout_buttons = 2131493088;
			
			/// <summary>
			///  Id <c>listMode</c> resource
			/// </summary>
			public const int listMode = 2131492882;
			
			/// <summary>
			///  Id <c>list_item</c> resource
			/// </summary>
			public const int list_item = 2131492933;
			
			/// <summary>
			///  Id <c>listview</c> resource
			/// </summary>
			public const int listview = 2131493087;
			
			/// <summary>
			///  Id <c>loader_view</c> resource
			/// </summary>
			public const int loader_view = 2131492987;
			
			/// <summary>
			///  Id <c>loading_widget</c> resource
			/// </summary>
			public const int loading_widget = 2131493146;
			
			/// <summary>
			///  Id <c>locomation_length_container</c> resource
			/// </summary>
			public const int locomation_length_container = 2131493004;
			
			/// <summary>
			///  Id <c>locomotion_imageview</c> resource
			/// </summary>
			public const int locomotion_imageview = 2131493005;
			
			/// <summary>
			///  Id <c>logo_ext_imageview</c> resource
			/// </summary>
			public const int logo_ext_imageview = 2131492996;
			
			/// <summary>
			///  Id <c>logo_imageview</c> resource
			/// </summary>
			public const int logo_imageview = 2131493085;
			
			/// <summary>
			///  Id <c>logo_int_imageview</c> resource
			/// </summary>
			public const int logo_int_imageview = 2131492994;
			
			/// <summary>
			///  Id <c>media_actions</c> resource
			/// </summary>
			public const int media_actions = 2131493132;
			
			/// <summary>
			///  Id <c>media_route_control_frame</c> resource
			/// </summary>
			public const int media_route_control_frame = 2131493119;
			
			/// <summary>
			///  Id <c>media_route_list</c> resource
			/// </summary>
			public const int media_route_list = 2131493115;
			
			/// <summary>
			///  Id <c>media_route_volume_layout</c> resource
			/// </summary>
			public const int media_route_volume_layout = 2131493124;
			
			/// <summary>
			///  Id <c>media_route_volume_slider</c> resource
			/// </summary>
			public const int media_route_volume_slider = 2131493125;
			
			/// <summary>
			///  Id <c>middle</c> resource
			/// </summary>
			public const int middle = 2131492897;
			
			/// <summary>
			///  Id <c>mini</c> resource
			/// </summary>
			public const int mini = 2131492923;
			
			/// <summary>
			///  Id <c>mini_game_layout</c> resource
			/// </summary>
			public const int mini_game_layout = 2131493068;
			
			/// <summary>
			///  Id <c>more_info_button_layout</c> resource
			/// </summary>
			public const int more_info_button_layout = 2131493142;
			
			/// <summary>
			///  Id <c>more_info_imageview</c> resource
			/// </summary>
			public const int more_info_imageview = 2131493144;
			
			/// <summary>
			///  Id <c>more_info_textview</c> resource
			/// </summary>
			public const int more_info_textview = 2131493143;
			
			/// <summary>
			///  Id <c>multiply</c> resource
			/// </summary>
			public const int multiply = 2131492890;
			
			/// <summary>
			///  Id <c>name_border_layout</c> resource
			/// </summary>
			public const int name_border_layout = 2131493001;
			
			/// <summary>
			///  Id <c>name_textview</c> resource
			/// </summary>
			public const int name_textview = 2131493002;
			
			/// <summary>
			///  Id <c>never</c> resource
			/// </summary>
			public const int never = 2131492901;
			
			/// <summary>
			///  Id <c>next_textview</c> resource
			/// </summary>
			public const int next_textview = 2131492981;
			
			/// <summary>
			///  Id <c>none</c> resource
			/// </summary>
			public const int none = 2131492876;

			/// <summary>
			///  Id <c>normal</c> resource
			/// </summary>
			public const int normal = 2131492877;

			/// <summary>
			///  Id <c>not_game_layout</c> resource
			/// </summary>
			public const int not_game_layout = 2131493049;
			
			/// <summary>
			///  Id <c>overlays_pager</c> resource
			/// </summary>
			public const int overlays_pager = 2131493074;
			
			/// <summary>
			///  Id <c>overlays_textview</c> resource
			/// </summary>
			public const int overlays_textview = 2131493077;
			
			/// <summary>
			///  Id <c>pager</c> resource
			/// </summary>
			public const int pager = 2131492971;
			
			/// <summary>
			///  Id <c>pager_indicator</c> resource
			/// </summary>
			public const int pager_indicator = 2131492990;
			
			/// <summary>
			///  Id <c>pager_indicator_container</c> resource
			/// </summary>
			public const int pager_indicator_container = 2131493101;
			
			/// <summary>
			///  Id <c>parallax</c> resource
			/// </summary>
			public const int parallax = 2131492908;
			
			/// <summary>
			///  Id <c>parentPanel</c> resource
			/// </summary>
			public const int parentPanel = 2131492936;
			
			/// <summary>
			///  Id <c>pin</c> resource
			/// </summary>
			public const int pin = 2131492909;
			
			/// <summary>
			///  Id <c>play_pause</c> resource
			/// </summary>
			public const int play_pause = 2131493122;
			
			/// <summary>
			///  Id <c>preload_framelayout</c> resource
			/// </summary>
			public const int preload_framelayout = 2131493018;
			
			/// <summary>
			///  Id <c>preload_imageview</c> resource
			/// </summary>
			public const int preload_imageview = 2131493019;
			
			/// <summary>
			///  Id <c>preload_layout</c> resource
			/// </summary>
			public const int preload_layout = 2131493082;
			
			/// <summary>
			///  Id <c>preload_progressbar</c> resource
			/// </summary>
			public const int preload_progressbar = 2131493020;
			
			/// <summary>
			///  Id <c>preload_textview</c> resource
			/// </summary>
			public const int preload_textview = 2131493083;
			
			/// <summary>
			///  Id <c>preview_container</c> resource
			/// </summary>
			public const int preview_container = 2131493073;
			
			/// <summary>
			///  Id <c>previous_textview</c> resource
			/// </summary>
			public const int previous_textview = 2131492982;
			
			/// <summary>
			///  Id <c>progress_bar</c> resource
			/// </summary>
			public const int progress_bar = 2131492988;
			
			/// <summary>
			///  Id <c>progress_circular</c> resource
			/// </summary>
			public const int progress_circular = 2131492870;
			
			/// <summary>
			///  Id <c>progress_horizontal</c> resource
			/// </summary>
			public const int progress_horizontal = 2131492871;
			
			/// <summary>
			///  Id <c>question_textview</c> resource
			/// </summary>
			public const int question_textview = 2131493070;
			
			/// <summary>
			///  Id <c>radio</c> resource
			/// </summary>
			public const int radio = 2131492949;
			
			/// <summary>
			///  Id <c>recyclerview</c> resource
			/// </summary>
			public const int recyclerview = 2131493048;
			
			/// <summary>
			///  Id <c>remaining_time_textview</c> resource
			/// </summary>
			public const int remaining_time_textview = 2131493053;
			
			/// <summary>
			///  Id <c>report_imageview</c> resource
			/// </summary>
			public const int report_imageview = 2131493110;
			
			/// <summary>
			///  Id <c>report_layout</c> resource
			/// </summary>
			public const int report_layout = 2131493109;
			
			/// <summary>
			///  Id <c>report_textview</c> resource
			/// </summary>
			public const int report_textview = 2131493111;
			
			/// <summary>
			///  Id <c>reset_textview</c> resource
			/// </summary>
			public const int reset_textview = 2131493090;
			
			/// <summary>
			///  Id <c>reset_view</c> resource
			/// </summary>
			public const int reset_view = 2131493089;
			
			/// <summary>
			///  Id <c>retry_button</c> resource
			/// </summary>
			public const int retry_button = 2131492989;
			
			/// <summary>
			///  Id <c>right</c> resource
			/// </summary>
			public const int right = 2131492916;
			
			/// <summary>
			///  Id <c>route_imageview</c> resource
			/// </summary>
			public const int route_imageview = 2131493080;
			
			/// <summary>
			///  Id <c>route_layout</c> resource
			/// </summary>
			public const int route_layout = 2131493079;
			
			/// <summary>
			///  Id <c>route_name</c> resource
			/// </summary>
			public const int route_name = 2131493117;
			
			/// <summary>
			///  Id <c>route_textview</c> resource
			/// </summary>
			public const int route_textview = 2131493081;
			
			/// <summary>
			///  Id <c>satellite</c> resource
			/// </summary>
			public const int satellite = 2131492878;
			
			/// <summary>
			///  Id <c>score_textview</c> resource
			/// </summary>
			public const int score_textview = 2131492995;
			
			/// <summary>
			///  Id <c>screen</c> resource
			/// </summary>
			public const int screen = 2131492891;
			
			/// <summary>
			///  Id <c>scroll</c> resource
			/// </summary>
			public const int scroll = 2131492907;
			
			/// <summary>
			///  Id <c>scrollView</c> resource
			/// </summary>
			public const int scrollView = 2131492941;
			
			/// <summary>
			///  Id <c>scrollable</c> resource
			/// </summary>
			public const int scrollable = 2131492925;
			
			/// <summary>
			///  Id <c>scrollview</c> resource
			/// </summary>
			public const int scrollview = 2131493061;
			
			/// <summary>
			///  Id <c>search_badge</c> resource
			/// </summary>
			public const int search_badge = 2131492959;
			
			/// <summary>
			///  Id <c>search_bar</c> resource
			/// </summary>
			public const int search_bar = 2131492958;
			
			/// <summary>
			///  Id <c>search_button</c> resource
			/// </summary>
			public const int search_button = 2131492960;
			
			/// <summary>
			///  Id <c>search_close_btn</c> resource
			/// </summary>
			public const int search_close_btn = 2131492965;
			
			/// <summary>
			///  Id <c>search_edit_frame</c> resource
			/// </summary>
			public const int search_edit_frame = 2131492961;
			
			/// <summary>
			///  Id <c>search_go_btn</c> resource
			/// </summary>
			public const int search_go_btn = 2131492967;
			
			/// <summary>
			///  Id <c>search_mag_icon</c> resource
			/// </summary>
			public const int search_mag_icon = 2131492962;
			
			/// <summary>
			///  Id <c>search_plate</c> resource
			/// </summary>
			public const int search_plate = 2131492963;
			
			/// <summary>
			///  Id <c>search_src_text</c> resource
			/// </summary>
			public const int search_src_text = 2131492964;
			
			/// <summary>
			///  Id <c>search_voice_btn</c> resource
			/// </summary>
			public const int search_voice_btn = 2131492968;
			
			/// <summary>
			///  Id <c>select_dialog_listview</c> resource
			/// </summary>
			public const int select_dialog_listview = 2131492969;
			
			/// <summary>
			///  Id <c>settings</c> resource
			/// </summary>
			public const int settings = 2131493118;
			
			/// <summary>
			///  Id <c>share_imageview</c> resource
			/// </summary>
			public const int share_imageview = 2131493113;
			
			/// <summary>
			///  Id <c>share_layout</c> resource
			/// </summary>
			public const int share_layout = 2131493112;
			
			/// <summary>
			///  Id <c>share_textview</c> resource
			/// </summary>
			public const int share_textview = 2131493114;
			
			/// <summary>
			///  Id <c>shortcut</c> resource
			/// </summary>
			public const int shortcut = 2131492948;
			
			/// <summary>
			///  Id <c>showCustom</c> resource
			/// </summary>
			public const int showCustom = 2131492886;
			
			/// <summary>
			///  Id <c>showHome</c> resource
			/// </summary>
			public const int showHome = 2131492887;
			
			/// <summary>
			///  Id <c>showTitle</c> resource
			/// </summary>
			public const int showTitle = 2131492888;
			
			/// <summary>
			///  Id <c>signal_strength_label</c> resource
			/// </summary>
			public const int signal_strength_label = 2131493055;
			
			/// <summary>
			///  Id <c>signal_strength_layout</c> resource
			/// </summary>
			public const int signal_strength_layout = 2131493054;
			
			/// <summary>
			///  Id <c>snackbar_action</c> resource
			/// </summary>
			public const int snackbar_action = 2131493047;
			
			/// <summary>
			///  Id <c>snackbar_text</c> resource
			/// </summary>
			public const int snackbar_text = 2131493046;
			
			/// <summary>
			///  Id <c>split_action_bar</c> resource
			/// </summary>
			public const int split_action_bar = 2131492872;
			
			/// <summary>
			///  Id <c>src_atop</c> resource
			/// </summary>
			public const int src_atop = 2131492892;
			
			/// <summary>
			///  Id <c>src_in</c> resource
			/// </summary>
			public const int src_in = 2131492893;
			
			/// <summary>
			///  Id <c>src_over</c> resource
			/// </summary>
			public const int src_over = 2131492894;
			
			/// <summary>
			///  Id <c>start</c> resource
			/// </summary>
			public const int start = 2131492917;
			
			/// <summary>
			///  Id <c>status_bar_latest_event_content</c> resource
			/// </summary>
			public const int status_bar_latest_event_content = 2131493131;
			
			/// <summary>
			///  Id <c>status_textview</c> resource
			/// </summary>
			public const int status_textview = 2131492978;
			
			/// <summary>
			///  Id <c>stop</c> resource
			/// </summary>
			public const int stop = 2131493128;
			
			/// <summary>
			///  Id <c>submit_area</c> resource
			/// </summary>
			public const int submit_area = 2131492966;
			
			/// <summary>
			///  Id <c>subtitle</c> resource
			/// </summary>
			public const int subtitle = 2131493123;
			
			/// <summary>
			///  Id <c>subtitle_textview</c> resource
			/// </summary>
			public const int subtitle_textview = 2131493026;
			
			/// <summary>
			///  Id <c>swipe_refresh_layout</c> resource
			/// </summary>
			public const int swipe_refresh_layout = 2131493105;
			
			/// <summary>
			///  Id <c>tabMode</c> resource
			/// </summary>
			public const int tabMode = 2131492883;
			
			/// <summary>
			///  Id <c>tab_layout</c> resource
			/// </summary>
			public const int tab_layout = 2131492970;
			
			/// <summary>
			///  Id <c>take_photo_frame_layout</c> resource
			/// </summary>
			public const int take_photo_frame_layout = 2131493075;
			
			/// <summary>
			///  Id <c>take_photo_imageview</c> resource
			/// </summary>
			public const int take_photo_imageview = 2131493076;
			
			/// <summary>
			///  Id <c>team_ext_textview</c> resource
			/// </summary>
			public const int team_ext_textview = 2131492998;
			
			/// <summary>
			///  Id <c>team_int_textview</c> resource
			/// </summary>
			public const int team_int_textview = 2131492997;
			
			/// <summary>
			///  Id <c>terrain</c> resource
			/// </summary>
			public const int terrain = 2131492879;
			
			/// <summary>
			///  Id <c>text</c> resource
			/// </summary>
			public const int text = 2131493139;
			
			/// <summary>
			///  Id <c>text2</c> resource
			/// </summary>
			public const int text2 = 2131493137;
			
			/// <summary>
			///  Id <c>textSpacerNoButtons</c> resource
			/// </summary>
			public const int textSpacerNoButtons = 2131492942;
			
			/// <summary>
			///  Id <c>text_textview</c> resource
			/// </summary>
			public const int text_textview = 2131492999;
			
			/// <summary>
			///  Id <c>texts_container</c> resource
			/// </summary>
			public const int texts_container = 2131493037;
			
			/// <summary>
			///  Id <c>textview</c> resource
			/// </summary>
			public const int textview = 2131492991;
			
			/// <summary>
			///  Id <c>theme_textview</c> resource
			/// </summary>
			public const int theme_textview = 2131493007;
			
			/// <summary>
			///  Id <c>thumbnail_framelayout</c> resource
			/// </summary>
			public const int thumbnail_framelayout = 2131493107;
			
			/// <summary>
			///  Id <c>thumbnail_imageview</c> resource
			/// </summary>
			public const int thumbnail_imageview = 2131493016;
			
			/// <summary>
			///  Id <c>time</c> resource
			/// </summary>
			public const int time = 2131493135;
			
			/// <summary>
			///  Id <c>time_textview</c> resource
			/// </summary>
			public const int time_textview = 2131492985;
			
			/// <summary>
			///  Id <c>title</c> resource
			/// </summary>
			public const int title = 2131492935;
			
			/// <summary>
			///  Id <c>title_bar</c> resource
			/// </summary>
			public const int title_bar = 2131493116;
			
			/// <summary>
			///  Id <c>title_template</c> resource
			/// </summary>
			public const int title_template = 2131492938;
			
			/// <summary>
			///  Id <c>title_textview</c> resource
			/// </summary>
			public const int title_textview = 2131493008;
			
			/// <summary>
			///  Id <c>toolbar</c> resource
			/// </summary>
			public const int toolbar = 2131493045;
			
			/// <summary>
			///  Id <c>toolbar_layout</c> resource
			/// </summary>
			public const int toolbar_layout = 2131493062;
			
			/// <summary>
			///  Id <c>top</c> resource
			/// </summary>
			public const int top = 2131492918;
			
			/// <summary>
			///  Id <c>topPanel</c> resource
			/// </summary>
			public const int topPanel = 2131492937;
			
			/// <summary>
			///  Id <c>tv</c> resource
			/// </summary>
			public const int tv = 2131493043;
			
			/// <summary>
			///  Id <c>tv_qrcode_description</c> resource
			/// </summary>
			public const int tv_qrcode_description = 2131492984;
			
			/// <summary>
			///  Id <c>tv_qrcode_title</c> resource
			/// </summary>
			public const int tv_qrcode_title = 2131492983;
			
			/// <summary>
			///  Id <c>up</c> resource
			/// </summary>
			public const int up = 2131492873;
			
			/// <summary>
			///  Id <c>useLogo</c> resource
			/// </summary>
			public const int useLogo = 2131492889;
			
			/// <summary>
			///  Id <c>validate_textview</c> resource
			/// </summary>
			public const int validate_textview = 2131493065;
			
			/// <summary>
			///  Id <c>validate_view</c> resource
			/// </summary>
			public const int validate_view = 2131493093;
			
			/// <summary>
			///  Id <c>value_edittext</c> resource
			/// </summary>
			public const int value_edittext = 2131493032;
			
			/// <summary>
			///  Id <c>value_textview</c> resource
			/// </summary>
			public const int value_textview = 2131493030;
			
			/// <summary>
			///  Id <c>video_view</c> resource
			/// </summary>
			public const int video_view = 2131493072;
			
			/// <summary>
			///  Id <c>view_offset_helper</c> resource
			/// </summary>
			public const int view_offset_helper = 2131492874;
			
			/// <summary>
			///  Id <c>webview</c> resource
			/// </summary>
			public const int webview = 2131493059;
			
			/// <summary>
			///  Id <c>withText</c> resource
			/// </summary>
			public const int withText = 2131492902;
			
			/// <summary>
			///  Id <c>wrap_content</c> resource
			/// </summary>
			public const int wrap_content = 2131492903;

			/// <summary>
			///  Id <c>your_researches_textview</c> resource
			/// </summary>
			public const int your_researches_textview = 2131493056;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			/// <summary>
			///  Integer <c>abc_config_activityDefaultDur</c> resource
			/// </summary>
			public const int abc_config_activityDefaultDur = 2131296258;
			
			/// <summary>
			///  Integer <c>abc_config_activityShortDur</c> resource
			/// </summary>
			public const int abc_config_activityShortDur = 2131296259;
			
			/// <summary>
			///  Integer <c>abc_max_action_buttons</c> resource
			/// </summary>
			public const int abc_max_action_buttons = 2131296257;
			
			/// <summary>
			///  Integer <c>cancel_button_image_alpha</c> resource
			/// </summary>
			public const int cancel_button_image_alpha = 2131296260;
			
			/// <summary>
			///  Integer <c>design_snackbar_text_max_lines</c> resource
			/// </summary>
			public const int design_snackbar_text_max_lines = 2131296262;
			
			/// <summary>
			///  Integer <c>google_play_services_version</c> resource
			/// </summary>
			public const int google_play_services_version = 2131296256;
			
			/// <summary>
			///  Integer <c>status_bar_notification_info_maxnum</c> resource
			/// </summary>
			public const int status_bar_notification_info_maxnum = 2131296261;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
	}
}
#pragma warning restore 1591
