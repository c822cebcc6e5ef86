#pragma warning disable 1591

namespace BrilaNex {
	
	public partial class Resource {
		
		public partial class Drawable {
			
			public const int placeholder = 2130837752;
			
			public const int splash_screen = 2130837753;
		}
		
		public partial class Id {
			
			public const int journeeTextView = 2131493148;
			
			public const int logoExtImageView = 2131493149;
			
			public const int logoIntImageView = 2131493150;
			
			public const int scoreTextView = 2131493151;
			
			public const int teamExtTextView = 2131493152;
			
			public const int teamIntTextView = 2131493153;
			
			public const int textTextView = 2131493154;
		}
		
		public partial class Layout {
			
			public const int item_cell_calendar = 2130903103;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
	}
}
#pragma warning restore 1591
