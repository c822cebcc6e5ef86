/*
 * Bundles the flags for showing a screen: animation, replacing the current screen or the whole
 * stack, popover and modal. Each setter changes the struct and returns a copy of it, so calls can
 * be chained from Default.
 */
namespace Mirivan.Mobile.eCommunity
{
    // ActionViewModels Navigation
    public struct NavigationContext {
        public bool Animated;
        public bool ReplaceCurrentScreen;
        public bool ReplaceNavigationStack;
        public bool InPopover;
        public bool Modal;

        /// <summary>
        /// Calling a setter on the static readonly Default works on a copy, so Default keeps its
        /// values and only the returned value carries the change.
        /// </summary>
        public NavigationContext SetAnimated (bool animated) {
            Animated = animated;
            return this;
        }

        public NavigationContext SetReplaceCurrentScreen (bool replaceCurrentScreen) {
            ReplaceCurrentScreen = replaceCurrentScreen;
            return this;
        }

        public NavigationContext SetReplaceNavigationStack (bool replaceNavigationStack) {
            ReplaceNavigationStack = replaceNavigationStack;
            return this;
        }

        public NavigationContext SetInPopover (bool inPopover) {
            InPopover = inPopover;
            return this;
        }

        public NavigationContext SetModal (bool modal)
        {
            Modal = modal;
            return this;
        }

        /// <summary>
        /// The baseline context is animated, with every other flag off.
        /// </summary>
        public static readonly NavigationContext Default = new NavigationContext
        {
            Animated = true,
            InPopover = false,
            Modal = false,
            ReplaceCurrentScreen = false,
            ReplaceNavigationStack = false
        };
    }
}
