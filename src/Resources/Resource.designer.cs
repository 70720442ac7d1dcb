#pragma warning disable 1591

namespace AZaldevex {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.3.99.76")]
    public class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
            global::Refractored.Fab.Resource.Attribute.fab_colorDisabled = global::AZaldevex.Resource.Attribute.fab_colorDisabled;
            global::Refractored.Fab.Resource.Attribute.fab_colorNormal = global::AZaldevex.Resource.Attribute.fab_colorNormal;
            global::Refractored.Fab.Resource.Attribute.fab_colorPressed = global::AZaldevex.Resource.Attribute.fab_colorPressed;
            global::Refractored.Fab.Resource.Attribute.fab_colorRipple = global::AZaldevex.Resource.Attribute.fab_colorRipple;
            global::Refractored.Fab.Resource.Attribute.fab_shadow = global::AZaldevex.Resource.Attribute.fab_shadow;
            global::Refractored.Fab.Resource.Attribute.fab_size = global::AZaldevex.Resource.Attribute.fab_size;
            global::Refractored.Fab.Resource.Attribute.layoutManager = global::AZaldevex.Resource.Attribute.layoutManager;
            global::Refractored.Fab.Resource.Attribute.reverseLayout = global::AZaldevex.Resource.Attribute.reverseLayout;
            global::Refractored.Fab.Resource.Attribute.spanCount = global::AZaldevex.Resource.Attribute.spanCount;
            global::Refractored.Fab.Resource.Attribute.stackFromEnd = global::AZaldevex.Resource.Attribute.stackFromEnd;
            global::Refractored.Fab.Resource.Color.fab_material_blue_500 = global::AZaldevex.Resource.Color.fab_material_blue_500;
            global::Refractored.Fab.Resource.Dimension.fab_elevation_lollipop = global::AZaldevex.Resource.Dimension.fab_elevation_lollipop;
            global::Refractored.Fab.Resource.Dimension.fab_scroll_threshold = global::AZaldevex.Resource.Dimension.fab_scroll_threshold;
            global::Refractored.Fab.Resource.Dimension.fab_shadow_size = global::AZaldevex.Resource.Dimension.fab_shadow_size;
            global::Refractored.Fab.Resource.Dimension.fab_size_mini = global::AZaldevex.Resource.Dimension.fab_size_mini;
            global::Refractored.Fab.Resource.Dimension.fab_size_normal = global::AZaldevex.Resource.Dimension.fab_size_normal;
            global::Refractored.Fab.Resource.Dimension.item_touch_helper_max_drag_scroll_per_frame = global::AZaldevex.Resource.Dimension.item_touch_helper_max_drag_scroll_per_frame;
            global::Refractored.Fab.Resource.Dimension.item_touch_helper_swipe_escape_max_velocity = global::AZaldevex.Resource.Dimension.item_touch_helper_swipe_escape_max_velocity;
            global::Refractored.Fab.Resource.Dimension.item_touch_helper_swipe_escape_velocity = global::AZaldevex.Resource.Dimension.item_touch_helper_swipe_escape_velocity;
            global::Refractored.Fab.Resource.Drawable.fab_shadow = global::AZaldevex.Resource.Drawable.fab_shadow;
            global::Refractored.Fab.Resource.Drawable.fab_shadow_mini = global::AZaldevex.Resource.Drawable.fab_shadow_mini;
            global::Refractored.Fab.Resource.Id.item_touch_helper_previous_elevation = global::AZaldevex.Resource.Id.item_touch_helper_previous_elevation;
            global::Refractored.Fab.Resource.Id.mini = global::AZaldevex.Resource.Id.mini;
            global::Refractored.Fab.Resource.Id.normal = global::AZaldevex.Resource.Id.normal;
            global::Refractored.Fab.Resource.Styleable.FloatingActionButton = global::AZaldevex.Resource.Styleable.FloatingActionButton;
            global::Refractored.Fab.Resource.Styleable.FloatingActionButton_fab_colorDisabled = global::AZaldevex.Resource.Styleable.FloatingActionButton_fab_colorDisabled;
            global::Refractored.Fab.Resource.Styleable.FloatingActionButton_fab_colorNormal = global::AZaldevex.Resource.Styleable.FloatingActionButton_fab_colorNormal;
            global::Refractored.Fab.Resource.Styleable.FloatingActionButton_fab_colorPressed = global::AZaldevex.Resource.Styleable.FloatingActionButton_fab_colorPressed;
            global::Refractored.Fab.Resource.Styleable.FloatingActionButton_fab_colorRipple = global::AZaldevex.Resource.Styleable.FloatingActionButton_fab_colorRipple;
            global::Refractored.Fab.Resource.Styleable.FloatingActionButton_fab_shadow = global::AZaldevex.Resource.Styleable.FloatingActionButton_fab_shadow;
            global::Refractored.Fab.Resource.Styleable.FloatingActionButton_fab_size = global::AZaldevex.Resource.Styleable.FloatingActionButton_fab_size;
            global::Refractored.Fab.Resource.Styleable.RecyclerView = global::AZaldevex.Resource.Styleable.RecyclerView;
            global::Refractored.Fab.Resource.Styleable.RecyclerView_android_descendantFocusability = global::AZaldevex.Resource.Styleable.RecyclerView_android_descendantFocusability;
            global::Refractored.Fab.Resource.Styleable.RecyclerView_android_orientation = global::AZaldevex.Resource.Styleable.RecyclerView_android_orientation;
            global::Refractored.Fab.Resource.Styleable.RecyclerView_layoutManager = global::AZaldevex.Resource.Styleable.RecyclerView_layoutManager;
            global::Refractored.Fab.Resource.Styleable.RecyclerView_reverseLayout = global::AZaldevex.Resource.Styleable.RecyclerView_reverseLayout;
            global::Refractored.Fab.Resource.Styleable.RecyclerView_spanCount = global::AZaldevex.Resource.Styleable.RecyclerView_spanCount;
            global::Refractored.Fab.Resource.Styleable.RecyclerView_stackFromEnd = global::AZaldevex.Resource.Styleable.RecyclerView_stackFromEnd;
        }
        
        public class Animation {
            
            // aapt resource value: 0x7f010000
            public const int ImageButton = 2130771968;
            
            // aapt resource value: 0x7f010001
            public const int SlideInFromLeft = 2130771969;
            
            // aapt resource value: 0x7f010002
            public const int SlideInFromRight = 2130771970;
            
            // aapt resource value: 0x7f010003
            public const int SlideOutToLeft = 2130771971;
            
            // aapt resource value: 0x7f010004
            public const int SlideOutToRight = 2130771972;
            
            static Animation() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Animation() {
            }
        }
        
        public class Attribute {
            
            // aapt resource value: 0x7f020000
            public const int cardBackgroundColor = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int cardCornerRadius = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int cardElevation = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int cardMaxElevation = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int cardPreventCornerOverlap = 2130837508;
            
            // aapt resource value: 0x7f020005
            public const int cardUseCompatPadding = 2130837509;
            
            // aapt resource value: 0x7f020006
            public const int cardViewStyle = 2130837510;
            
            // aapt resource value: 0x7f020007
            public const int contentPadding = 2130837511;
            
            // aapt resource value: 0x7f020008
            public const int contentPaddingBottom = 2130837512;
            
            // aapt resource value: 0x7f020009
            public const int contentPaddingLeft = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public const int contentPaddingRight = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public const int contentPaddingTop = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public const int fab_colorDisabled = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public const int fab_colorNormal = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public const int fab_colorPressed = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public const int fab_colorRipple = 2130837519;
            
            // aapt resource value: 0x7f020010
            public const int fab_shadow = 2130837520;
            
            // aapt resource value: 0x7f020011
            public const int fab_size = 2130837521;
            
            // aapt resource value: 0x7f020012
            public const int layoutManager = 2130837522;
            
            // aapt resource value: 0x7f020013
            public const int reverseLayout = 2130837523;
            
            // aapt resource value: 0x7f020014
            public const int spanCount = 2130837524;
            
            // aapt resource value: 0x7f020015
            public const int stackFromEnd = 2130837525;
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Color {
            
            // aapt resource value: 0x7f030000
            public const int cardview_dark_background = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int cardview_light_background = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int cardview_shadow_end_color = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int cardview_shadow_start_color = 2130903043;
            
            // aapt resource value: 0x7f030004
            public const int fab_material_blue_500 = 2130903044;
            
            // aapt resource value: 0x7f030005
            public const int ic_launcher_background = 2130903045;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public class Dimension {
            
            // aapt resource value: 0x7f040000
            public const int cardview_compat_inset_shadow = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int cardview_default_elevation = 2130968577;
            
            // aapt resource value: 0x7f040002
            public const int cardview_default_radius = 2130968578;
            
            // aapt resource value: 0x7f040003
            public const int fab_elevation_lollipop = 2130968579;
            
            // aapt resource value: 0x7f040004
            public const int fab_scroll_threshold = 2130968580;
            
            // aapt resource value: 0x7f040005
            public const int fab_shadow_size = 2130968581;
            
            // aapt resource value: 0x7f040006
            public const int fab_size_mini = 2130968582;
            
            // aapt resource value: 0x7f040007
            public const int fab_size_normal = 2130968583;
            
            // aapt resource value: 0x7f040008
            public const int item_touch_helper_max_drag_scroll_per_frame = 2130968584;
            
            // aapt resource value: 0x7f040009
            public const int item_touch_helper_swipe_escape_max_velocity = 2130968585;
            
            // aapt resource value: 0x7f04000a
            public const int item_touch_helper_swipe_escape_velocity = 2130968586;
            
            static Dimension() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Dimension() {
            }
        }
        
        public class Drawable {
            
            // aapt resource value: 0x7f050000
            public const int add_64 = 2131034112;
            
            // aapt resource value: 0x7f050001
            public const int artist_128 = 2131034113;
            
            // aapt resource value: 0x7f050002
            public const int ButtonBarBackground = 2131034114;
            
            // aapt resource value: 0x7f050003
            public const int check_48 = 2131034115;
            
            // aapt resource value: 0x7f050004
            public const int zaldevex = 2131034116;
            
            // aapt resource value: 0x7f050005
            public const int zaldevex_512 = 2131034117;
            
            // aapt resource value: 0x7f050006
            public const int clear_search_128 = 2131034118;
            
            // aapt resource value: 0x7f050007
            public const int delete_48 = 2131034119;
            
            // aapt resource value: 0x7f050008
            public const int fab_shadow = 2131034120;
            
            // aapt resource value: 0x7f050009
            public const int fab_shadow_mini = 2131034121;
            
            // aapt resource value: 0x7f05000a
            public const int fast_256 = 2131034122;
            
            // aapt resource value: 0x7f05000b
            public const int fast_48 = 2131034123;
            
            // aapt resource value: 0x7f05000c
            public const int favorite_no_128 = 2131034124;
            
            // aapt resource value: 0x7f05000d
            public const int favorite_yes_128 = 2131034125;
            
            // aapt resource value: 0x7f05000e
            public const int green_check_128 = 2131034126;
            
            // aapt resource value: 0x7f05000f
            public const int HomeButtonBackground = 2131034127;
            
            // aapt resource value: 0x7f050010
            public const int icon_error_32 = 2131034128;
            
            // aapt resource value: 0x7f050011
            public const int icon_error_48 = 2131034129;
            
            // aapt resource value: 0x7f050012
            public const int icon_info_32 = 2131034130;
            
            // aapt resource value: 0x7f050013
            public const int icon_info_48 = 2131034131;
            
            // aapt resource value: 0x7f050014
            public const int icon_question_32 = 2131034132;
            
            // aapt resource value: 0x7f050015
            public const int icon_question_48 = 2131034133;
            
            // aapt resource value: 0x7f050016
            public const int icon_success_32 = 2131034134;
            
            // aapt resource value: 0x7f050017
            public const int icon_success_48 = 2131034135;
            
            // aapt resource value: 0x7f050018
            public const int icon_warning_32 = 2131034136;
            
            // aapt resource value: 0x7f050019
            public const int icon_warning_48 = 2131034137;
            
            // aapt resource value: 0x7f05001a
            public const int info_48 = 2131034138;
            
            // aapt resource value: 0x7f05001b
            public const int minus_128 = 2131034139;
            
            // aapt resource value: 0x7f05001c
            public const int pause_128 = 2131034140;
            
            // aapt resource value: 0x7f05001d
            public const int play_128 = 2131034141;
            
            // aapt resource value: 0x7f05001e
            public const int play_256 = 2131034142;
            
            // aapt resource value: 0x7f05001f
            public const int play_48 = 2131034143;
            
            // aapt resource value: 0x7f050020
            public const int plus_128 = 2131034144;
            
            // aapt resource value: 0x7f050021
            public const int refresh_256 = 2131034145;
            
            // aapt resource value: 0x7f050022
            public const int rewind_128 = 2131034146;
            
            // aapt resource value: 0x7f050023
            public const int rewind_48 = 2131034147;
            
            // aapt resource value: 0x7f050024
            public const int rewind_512 = 2131034148;
            
            // aapt resource value: 0x7f050025
            public const int ScrollbarStyle = 2131034149;
            
            // aapt resource value: 0x7f050026
            public const int search_48 = 2131034150;
            
            // aapt resource value: 0x7f050027
            public const int SelectedListViewItemBackground = 2131034151;
            
            // aapt resource value: 0x7f050028
            public const int slow_256 = 2131034152;
            
            // aapt resource value: 0x7f050029
            public const int slow_48 = 2131034153;
            
            // aapt resource value: 0x7f05002a
            public const int song_128 = 2131034154;
            
            // aapt resource value: 0x7f05002b
            public const int song_favorite_128 = 2131034155;
            
            // aapt resource value: 0x7f05002c
            public const int song_list_128 = 2131034156;
            
            // aapt resource value: 0x7f05002d
            public const int song_list_delete_48 = 2131034157;
            
            // aapt resource value: 0x7f05002e
            public const int song_remove_from_song_list_48 = 2131034158;
            
            // aapt resource value: 0x7f05002f
            public const int StandardListViewItemBackground = 2131034159;
            
            // aapt resource value: 0x7f050030
            public const int stop_256 = 2131034160;
            
            // aapt resource value: 0x7f050031
            public const int stop_48 = 2131034161;
            
            // aapt resource value: 0x7f050032
            public const int TextButtonBackground = 2131034162;
            
            // aapt resource value: 0x7f050033
            public const int unfavorite_48 = 2131034163;
            
            // aapt resource value: 0x7f050034
            public const int youtube_128 = 2131034164;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Id {
            
            // aapt resource value: 0x7f060085
            public const int item_touch_helper_previous_elevation = 2131099781;
            
            // aapt resource value: 0x7f060086
            public const int mini = 2131099782;
            
            // aapt resource value: 0x7f060087
            public const int normal = 2131099783;
            
            // aapt resource value: 0x7f060000
            public const int _amvMenu = 2131099648;
            
            // aapt resource value: 0x7f060001
            public const int _btnAbout = 2131099649;
            
            // aapt resource value: 0x7f060002
            public const int _btnArtists = 2131099650;
            
            // aapt resource value: 0x7f060003
            public const int _btnCancel = 2131099651;
            
            // aapt resource value: 0x7f060004
            public const int _btnChords = 2131099652;
            
            // aapt resource value: 0x7f060005
            public const int _btnClear = 2131099653;
            
            // aapt resource value: 0x7f060006
            public const int _btnCreateRename = 2131099654;
            
            // aapt resource value: 0x7f060007
            public const int _btnFavorite = 2131099655;
            
            // aapt resource value: 0x7f060008
            public const int _btnFavoriteSongs = 2131099656;
            
            // aapt resource value: 0x7f060009
            public const int _btnOK = 2131099657;
            
            // aapt resource value: 0x7f06000a
            public const int _btnScrollMode = 2131099658;
            
            // aapt resource value: 0x7f06000b
            public const int _btnSettings = 2131099659;
            
            // aapt resource value: 0x7f06000c
            public const int _btnSongLists = 2131099660;
            
            // aapt resource value: 0x7f06000d
            public const int _btnSongs = 2131099661;
            
            // aapt resource value: 0x7f06000e
            public const int _btnSortAscending = 2131099662;
            
            // aapt resource value: 0x7f06000f
            public const int _btnSortDescending = 2131099663;
            
            // aapt resource value: 0x7f060010
            public const int _cardViewPart = 2131099664;
            
            // aapt resource value: 0x7f060011
            public const int _checkHideChords = 2131099665;
            
            // aapt resource value: 0x7f060012
            public const int _chkSelect = 2131099666;
            
            // aapt resource value: 0x7f060013
            public const int _chkSelectAll = 2131099667;
            
            // aapt resource value: 0x7f060014
            public const int _editCtrl = 2131099668;
            
            // aapt resource value: 0x7f060015
            public const int _editListName = 2131099669;
            
            // aapt resource value: 0x7f060016
            public const int _fabAddFavorite = 2131099670;
            
            // aapt resource value: 0x7f060017
            public const int _fabAddSongList = 2131099671;
            
            // aapt resource value: 0x7f060018
            public const int _fabDeleteSongList = 2131099672;
            
            // aapt resource value: 0x7f060019
            public const int _fabOK = 2131099673;
            
            // aapt resource value: 0x7f06001a
            public const int _fabRemoveSongs = 2131099674;
            
            // aapt resource value: 0x7f06001b
            public const int _headerCtrl = 2131099675;
            
            // aapt resource value: 0x7f06001c
            public const int _imgArtist = 2131099676;
            
            // aapt resource value: 0x7f06001d
            public const int _imgFast = 2131099677;
            
            // aapt resource value: 0x7f06001e
            public const int _imgGoToStart = 2131099678;
            
            // aapt resource value: 0x7f06001f
            public const int _imgLogo = 2131099679;
            
            // aapt resource value: 0x7f060020
            public const int _imgPause = 2131099680;
            
            // aapt resource value: 0x7f060021
            public const int _imgPlay = 2131099681;
            
            // aapt resource value: 0x7f060022
            public const int _imgSlow = 2131099682;
            
            // aapt resource value: 0x7f060023
            public const int _imgSong = 2131099683;
            
            // aapt resource value: 0x7f060024
            public const int _imgSongList = 2131099684;
            
            // aapt resource value: 0x7f060025
            public const int _layoutAppVersionUpToDate = 2131099685;
            
            // aapt resource value: 0x7f060026
            public const int _layoutCapo = 2131099686;
            
            // aapt resource value: 0x7f060027
            public const int _layoutCapoTranspose = 2131099687;
            
            // aapt resource value: 0x7f060028
            public const int _layoutCatalogUpToDate = 2131099688;
            
            // aapt resource value: 0x7f060029
            public const int _layoutFavoriteTuningCapo = 2131099689;
            
            // aapt resource value: 0x7f06002a
            public const int _layoutLines = 2131099690;
            
            // aapt resource value: 0x7f06002b
            public const int _layoutMain = 2131099691;
            
            // aapt resource value: 0x7f06002c
            public const int _layoutNewAppVersionAvailable = 2131099692;
            
            // aapt resource value: 0x7f06002d
            public const int _layoutNewCatalogAvailable = 2131099693;
            
            // aapt resource value: 0x7f06002e
            public const int _layoutParts = 2131099694;
            
            // aapt resource value: 0x7f06002f
            public const int _layoutPlaybackToolbar = 2131099695;
            
            // aapt resource value: 0x7f060030
            public const int _layoutRoot = 2131099696;
            
            // aapt resource value: 0x7f060031
            public const int _layoutSearch = 2131099697;
            
            // aapt resource value: 0x7f060032
            public const int _layoutSortModes = 2131099698;
            
            // aapt resource value: 0x7f060033
            public const int _layoutSplash = 2131099699;
            
            // aapt resource value: 0x7f060034
            public const int _layoutTitleBar = 2131099700;
            
            // aapt resource value: 0x7f060035
            public const int _lblAbout = 2131099701;
            
            // aapt resource value: 0x7f060036
            public const int _lblAppName = 2131099702;
            
            // aapt resource value: 0x7f060037
            public const int _lblAppVersion = 2131099703;
            
            // aapt resource value: 0x7f060038
            public const int _lblArtist = 2131099704;
            
            // aapt resource value: 0x7f060039
            public const int _lblCapo = 2131099705;
            
            // aapt resource value: 0x7f06003a
            public const int _lblCatalogVersion = 2131099706;
            
            // aapt resource value: 0x7f06003b
            public const int _lblCheckAppVersion = 2131099707;
            
            // aapt resource value: 0x7f06003c
            public const int _lblCheckCatalogVersion = 2131099708;
            
            // aapt resource value: 0x7f06003d
            public const int _lblChords = 2131099709;
            
            // aapt resource value: 0x7f06003e
            public const int _lblContribute = 2131099710;
            
            // aapt resource value: 0x7f06003f
            public const int _lblCopyright = 2131099711;
            
            // aapt resource value: 0x7f060040
            public const int _lblCustomCapo = 2131099712;
            
            // aapt resource value: 0x7f060041
            public const int _lblDisclaimer = 2131099713;
            
            // aapt resource value: 0x7f060042
            public const int _lblDownloadNewCatalog = 2131099714;
            
            // aapt resource value: 0x7f060043
            public const int _lblDownloadNewVersion = 2131099715;
            
            // aapt resource value: 0x7f060044
            public const int _lblDuration = 2131099716;
            
            // aapt resource value: 0x7f060045
            public const int _lblListName = 2131099717;
            
            // aapt resource value: 0x7f060046
            public const int _lblNoSongLists = 2131099718;
            
            // aapt resource value: 0x7f060047
            public const int _lblNoSongs = 2131099719;
            
            // aapt resource value: 0x7f060048
            public const int _lblPartName = 2131099720;
            
            // aapt resource value: 0x7f060049
            public const int _lblScrollSpeed = 2131099721;
            
            // aapt resource value: 0x7f06004a
            public const int _lblSecsToWait = 2131099722;
            
            // aapt resource value: 0x7f06004b
            public const int _lblSongCount = 2131099723;
            
            // aapt resource value: 0x7f06004c
            public const int _lblSongTitle = 2131099724;
            
            // aapt resource value: 0x7f06004d
            public const int _lblStatusBar = 2131099725;
            
            // aapt resource value: 0x7f06004e
            public const int _lblTitle = 2131099726;
            
            // aapt resource value: 0x7f06004f
            public const int _lblTotalSelected = 2131099727;
            
            // aapt resource value: 0x7f060050
            public const int _lblTranspose = 2131099728;
            
            // aapt resource value: 0x7f060051
            public const int _lblTuning = 2131099729;
            
            // aapt resource value: 0x7f060052
            public const int _lblVisitWebSite = 2131099730;
            
            // aapt resource value: 0x7f060053
            public const int _lblWords = 2131099731;
            
            // aapt resource value: 0x7f060054
            public const int _lblWrappedChords = 2131099732;
            
            // aapt resource value: 0x7f060055
            public const int _lblWrappedWords = 2131099733;
            
            // aapt resource value: 0x7f060056
            public const int _listViewArtists = 2131099734;
            
            // aapt resource value: 0x7f060057
            public const int _listViewFavorites = 2131099735;
            
            // aapt resource value: 0x7f060058
            public const int _listViewSongLists = 2131099736;
            
            // aapt resource value: 0x7f060059
            public const int _listViewSongs = 2131099737;
            
            // aapt resource value: 0x7f06005a
            public const int _mg1 = 2131099738;
            
            // aapt resource value: 0x7f06005b
            public const int _mg2 = 2131099739;
            
            // aapt resource value: 0x7f06005c
            public const int _mg3 = 2131099740;
            
            // aapt resource value: 0x7f06005d
            public const int _miDelete = 2131099741;
            
            // aapt resource value: 0x7f06005e
            public const int _miDownloadLatest = 2131099742;
            
            // aapt resource value: 0x7f06005f
            public const int _miDuplicate = 2131099743;
            
            // aapt resource value: 0x7f060060
            public const int _miFontLarge = 2131099744;
            
            // aapt resource value: 0x7f060061
            public const int _miFontLarger = 2131099745;
            
            // aapt resource value: 0x7f060062
            public const int _miFontLargest = 2131099746;
            
            // aapt resource value: 0x7f060063
            public const int _miFontMedium = 2131099747;
            
            // aapt resource value: 0x7f060064
            public const int _miFontSmall = 2131099748;
            
            // aapt resource value: 0x7f060065
            public const int _miLyricsOnly = 2131099749;
            
            // aapt resource value: 0x7f060066
            public const int _miRemoveSongs = 2131099750;
            
            // aapt resource value: 0x7f060067
            public const int _miRename = 2131099751;
            
            // aapt resource value: 0x7f060068
            public const int _miSearch = 2131099752;
            
            // aapt resource value: 0x7f060069
            public const int _miSettings = 2131099753;
            
            // aapt resource value: 0x7f06006a
            public const int _miShowSongDurations = 2131099754;
            
            // aapt resource value: 0x7f06006b
            public const int _miSort = 2131099755;
            
            // aapt resource value: 0x7f06006c
            public const int _miYouTube = 2131099756;
            
            // aapt resource value: 0x7f06006d
            public const int _progressBar = 2131099757;
            
            // aapt resource value: 0x7f06006e
            public const int _radioSortByArtist = 2131099758;
            
            // aapt resource value: 0x7f06006f
            public const int _radioSortByCustomCapoPosition = 2131099759;
            
            // aapt resource value: 0x7f060070
            public const int _radioSortByDuration = 2131099760;
            
            // aapt resource value: 0x7f060071
            public const int _radioSortByName = 2131099761;
            
            // aapt resource value: 0x7f060072
            public const int _radioSortBySongCount = 2131099762;
            
            // aapt resource value: 0x7f060073
            public const int _radioSortByTitle = 2131099763;
            
            // aapt resource value: 0x7f060074
            public const int _scrollView = 2131099764;
            
            // aapt resource value: 0x7f060075
            public const int _separator = 2131099765;
            
            // aapt resource value: 0x7f060076
            public const int _spinnerCapo = 2131099766;
            
            // aapt resource value: 0x7f060077
            public const int _spinnerContinuationLineIndent = 2131099767;
            
            // aapt resource value: 0x7f060078
            public const int _spinnerDeviceType = 2131099768;
            
            // aapt resource value: 0x7f060079
            public const int _spinnerExtraCharsPerLine = 2131099769;
            
            // aapt resource value: 0x7f06007a
            public const int _spinnerFontSize = 2131099770;
            
            // aapt resource value: 0x7f06007b
            public const int _spinnerPhoneInitialWait = 2131099771;
            
            // aapt resource value: 0x7f06007c
            public const int _spinnerPhoneStepSize = 2131099772;
            
            // aapt resource value: 0x7f06007d
            public const int _spinnerTabletInitialWait = 2131099773;
            
            // aapt resource value: 0x7f06007e
            public const int _spinnerTabletStepSize = 2131099774;
            
            // aapt resource value: 0x7f06007f
            public const int _spinnerTranspose = 2131099775;
            
            // aapt resource value: 0x7f060080
            public const int _textResetContinuationLineIndent = 2131099776;
            
            // aapt resource value: 0x7f060081
            public const int _textResetSmoothScrollWait = 2131099777;
            
            // aapt resource value: 0x7f060082
            public const int _textResetStepSizes = 2131099778;
            
            // aapt resource value: 0x7f060083
            public const int _toolbar = 2131099779;
            
            // aapt resource value: 0x7f060084
            public const int _webView = 2131099780;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public class Layout {
            
            // aapt resource value: 0x7f070000
            public const int ActivityAbout = 2131165184;
            
            // aapt resource value: 0x7f070001
            public const int ActivityAddFavorites = 2131165185;
            
            // aapt resource value: 0x7f070002
            public const int ActivityAddSongsToSongList = 2131165186;
            
            // aapt resource value: 0x7f070003
            public const int ActivityArtists = 2131165187;
            
            // aapt resource value: 0x7f070004
            public const int ActivityFavorites = 2131165188;
            
            // aapt resource value: 0x7f070005
            public const int ActivitySettings = 2131165189;
            
            // aapt resource value: 0x7f070006
            public const int ActivitySong = 2131165190;
            
            // aapt resource value: 0x7f070007
            public const int ActivitySongLists = 2131165191;
            
            // aapt resource value: 0x7f070008
            public const int ActivitySongs = 2131165192;
            
            // aapt resource value: 0x7f070009
            public const int ActivitySongsByArtist = 2131165193;
            
            // aapt resource value: 0x7f07000a
            public const int ActivitySongsInSongList = 2131165194;
            
            // aapt resource value: 0x7f07000b
            public const int ActivitySplash = 2131165195;
            
            // aapt resource value: 0x7f07000c
            public const int ActivityYouTube = 2131165196;
            
            // aapt resource value: 0x7f07000d
            public const int CapoSpinnerItem = 2131165197;
            
            // aapt resource value: 0x7f07000e
            public const int ClearableEditControl = 2131165198;
            
            // aapt resource value: 0x7f07000f
            public const int DlgArtistListSort = 2131165199;
            
            // aapt resource value: 0x7f070010
            public const int DlgSongListAction = 2131165200;
            
            // aapt resource value: 0x7f070011
            public const int DlgSongListSort = 2131165201;
            
            // aapt resource value: 0x7f070012
            public const int LineControl = 2131165202;
            
            // aapt resource value: 0x7f070013
            public const int ListViewItemArtist = 2131165203;
            
            // aapt resource value: 0x7f070014
            public const int ListViewItemSongList = 2131165204;
            
            // aapt resource value: 0x7f070015
            public const int ListViewItemSongRelative = 2131165205;
            
            // aapt resource value: 0x7f070016
            public const int PartControl = 2131165206;
            
            // aapt resource value: 0x7f070017
            public const int PlaybackControlsToolbar = 2131165207;
            
            // aapt resource value: 0x7f070018
            public const int SongHeaderControl = 2131165208;
            
            // aapt resource value: 0x7f070019
            public const int SongListListSortDialog = 2131165209;
            
            // aapt resource value: 0x7f07001a
            public const int SongListNameDialog = 2131165210;
            
            // aapt resource value: 0x7f07001b
            public const int SongListSortControl = 2131165211;
            
            // aapt resource value: 0x7f07001c
            public const int SpinnerItem = 2131165212;
            
            // aapt resource value: 0x7f07001d
            public const int TransposeSpinnerItem = 2131165213;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public class Menu {
            
            // aapt resource value: 0x7f080000
            public const int AddFavoritesOptionsMenu = 2131230720;
            
            // aapt resource value: 0x7f080001
            public const int AddSongsToSongListOptionsMenu = 2131230721;
            
            // aapt resource value: 0x7f080002
            public const int ArtistsOptionsMenu = 2131230722;
            
            // aapt resource value: 0x7f080003
            public const int FavoritesOptionsMenu = 2131230723;
            
            // aapt resource value: 0x7f080004
            public const int SongListItemContextMenu = 2131230724;
            
            // aapt resource value: 0x7f080005
            public const int SongListsOptionsMenu = 2131230725;
            
            // aapt resource value: 0x7f080006
            public const int SongOptionsMenu = 2131230726;
            
            // aapt resource value: 0x7f080007
            public const int SongsByArtistOptionsMenu = 2131230727;
            
            // aapt resource value: 0x7f080008
            public const int SongsInSongListOptionsMenu = 2131230728;
            
            // aapt resource value: 0x7f080009
            public const int SongsOptionsMenu = 2131230729;
            
            // aapt resource value: 0x7f08000a
            public const int YouTubeOptionsMenu = 2131230730;
            
            static Menu() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Menu() {
            }
        }
        
        public class Mipmap {
            
            // aapt resource value: 0x7f090000
            public const int ic_launcher = 2131296256;
            
            // aapt resource value: 0x7f090001
            public const int ic_launcher_foreground = 2131296257;
            
            // aapt resource value: 0x7f090002
            public const int ic_launcher_round = 2131296258;
            
            static Mipmap() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Mipmap() {
            }
        }
        
        public class String {
            
            // aapt resource value: 0x7f0a0000
            public const int app_name = 2131361792;
            
            // aapt resource value: 0x7f0a0001
            public const int app_text = 2131361793;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public class Style {
            
            // aapt resource value: 0x7f0b0000
            public const int Base_CardView = 2131427328;
            
            // aapt resource value: 0x7f0b0001
            public const int CardView = 2131427329;
            
            // aapt resource value: 0x7f0b0002
            public const int CardView_Dark = 2131427330;
            
            // aapt resource value: 0x7f0b0003
            public const int CardView_Light = 2131427331;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public class Styleable {
            public static int[] CardView = new int[] {
                    16843071,
                    16843072,
                    2130837504,
                    2130837505,
                    2130837506,
                    2130837507,
                    2130837508,
                    2130837509,
                    2130837511,
                    2130837512,
                    2130837513,
                    2130837514,
                    2130837515};
            
            // aapt resource value: 1
            public const int CardView_android_minHeight = 1;
            
            // aapt resource value: 0
            public const int CardView_android_minWidth = 0;
            
            // aapt resource value: 2
            public const int CardView_cardBackgroundColor = 2;
            
            // aapt resource value: 3
            public const int CardView_cardCornerRadius = 3;
            
            // aapt resource value: 4
            public const int CardView_cardElevation = 4;
            
            // aapt resource value: 5
            public const int CardView_cardMaxElevation = 5;
            
            // aapt resource value: 6
            public const int CardView_cardPreventCornerOverlap = 6;
            
            // aapt resource value: 7
            public const int CardView_cardUseCompatPadding = 7;
            
            // aapt resource value: 8
            public const int CardView_contentPadding = 8;
            
            // aapt resource value: 9
            public const int CardView_contentPaddingBottom = 9;
            
            // aapt resource value: 10
            public const int CardView_contentPaddingLeft = 10;
            
            // aapt resource value: 11
            public const int CardView_contentPaddingRight = 11;
            
            // aapt resource value: 12
            public const int CardView_contentPaddingTop = 12;
            
            public static int[] FloatingActionButton = new int[] {
                    2130837516,
                    2130837517,
                    2130837518,
                    2130837519,
                    2130837520,
                    2130837521};
            
            // aapt resource value: 0
            public const int FloatingActionButton_fab_colorDisabled = 0;
            
            // aapt resource value: 1
            public const int FloatingActionButton_fab_colorNormal = 1;
            
            // aapt resource value: 2
            public const int FloatingActionButton_fab_colorPressed = 2;
            
            // aapt resource value: 3
            public const int FloatingActionButton_fab_colorRipple = 3;
            
            // aapt resource value: 4
            public const int FloatingActionButton_fab_shadow = 4;
            
            // aapt resource value: 5
            public const int FloatingActionButton_fab_size = 5;
            
            public static int[] RecyclerView = new int[] {
                    16842948,
                    16842993,
                    2130837522,
                    2130837523,
                    2130837524,
                    2130837525};
            
            // aapt resource value: 1
            public const int RecyclerView_android_descendantFocusability = 1;
            
            // aapt resource value: 0
            public const int RecyclerView_android_orientation = 0;
            
            // aapt resource value: 2
            public const int RecyclerView_layoutManager = 2;
            
            // aapt resource value: 3
            public const int RecyclerView_reverseLayout = 3;
            
            // aapt resource value: 4
            public const int RecyclerView_spanCount = 4;
            
            // aapt resource value: 5
            public const int RecyclerView_stackFromEnd = 5;
            
            static Styleable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable() {
            }
        }
    }
}
#pragma warning restore 1591
