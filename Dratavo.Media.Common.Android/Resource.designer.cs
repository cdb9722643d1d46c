// Resource ids of this library's Resources/ (layouts and the ids in them), as Xamarin's designer
// generates them; 0x7e.. keeps them apart from the app's 0x7f.. ids.
namespace Dratavo.Media.Common.Android
{
	internal partial class Resource
	{
		public partial class Layout
		{
			public const int activity_master = 0x7e030001;
			public const int nav_header = 0x7e030002;
			public const int fragment_listing_detail_pager = 0x7e030003;
			public const int fragment_filters = 0x7e030004;
			public const int filter_group = 0x7e030005;
			public const int filter_field_options = 0x7e030006;
			public const int filter_field_range = 0x7e030007;
			public const int filter_field_text = 0x7e030008;
			public const int filter_field_switch = 0x7e030009;
		}

		public partial class Id
		{
			public const int drawer_layout = 0x7e060001;
			public const int app_bar = 0x7e060002;
			public const int toolbar = 0x7e060003;
			public const int content_frame = 0x7e060004;
			public const int nav_view = 0x7e060005;
			public const int nav_header_logo = 0x7e060006;
			public const int header_container = 0x7e060007;
			public const int tab_layout = 0x7e060008;
			public const int view_pager = 0x7e060009;
			public const int filters_container = 0x7e06000a;
			public const int reset_button = 0x7e06000b;
			public const int apply_button = 0x7e06000c;
			public const int filter_group_label = 0x7e06000d;
			public const int filter_field_label = 0x7e06000e;
			public const int filter_field_spinner = 0x7e06000f;
			public const int filter_range_min = 0x7e060010;
			public const int filter_range_max = 0x7e060011;
			public const int filter_field_text = 0x7e060012;
			public const int filter_field_switch = 0x7e060013;
		}
	}
}
