/*
 * Holds the serializable auto-hide and auto-play choices, defaulting to off with no show named.
 */
using System;

namespace DesktopSlideshow {
	[Serializable()]
	public class SlideshowManagerSettings {
		public bool AutoHide;
		public bool AutoPlay;
		public String AutoPlaySlideshow;

		public SlideshowManagerSettings() {
			this.AutoHide = false;
			this.AutoPlay = false;
			this.AutoPlaySlideshow = "";
		}
	}
}
