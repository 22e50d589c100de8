/*
 * Supplies arrow images sized for the screen DPI, built lazily and cached per control state. A
 * DpiImage reads Utils.DPI when it is created and caches one image each for the normal, hover and
 * pressed states. Subclasses pick a bitmap by DPI threshold, and the hover and pressed images fall
 * back to the normal one unless overridden. The two public static instances expose the down and
 * right arrows, directly or through the implicit conversion to Image.
 */
using System.Drawing;

namespace SecureMail
{
    public static class DpiImages
    {
        public class DpiImage
        {
            private Image image = null;
            private Image imageHover = null;
            private Image imageClicked = null;

            protected int dpi = Utils.DPI;

            protected virtual Image GetImage()
            {
                return null;
            }
            protected virtual Image GetHoverImage()
            {
                return GetImage();
            }
            protected virtual Image GetClickedImage()
            {
                return GetHoverImage();
            }

            public static implicit operator Image(DpiImage img)
            {
                return img.GetImage(ControlState.isUp);
            }

            /// <summary>
            /// States other than isFocused and isPressed, isUp included, get the normal image. Each
            /// slot is filled on first request; a null result is not cached, so the getter is
            /// called again next time.
            /// </summary>
            public Image GetImage(ControlState state)
            {
                switch (state)
                {
                    case ControlState.isFocused: if (imageHover == null) imageHover = GetHoverImage();
                        return imageHover;
                    case ControlState.isPressed: if (imageClicked == null) imageClicked = GetClickedImage();
                        return imageClicked;
                }
                if (image == null) image = GetImage();
                return image;
            }
        }

        private class ArrowDownImage : DpiImage
        {
            protected override Image GetImage()
            {
                // Thresholds are lower bounds: a DPI of 150 takes the 144 image, and 110 takes the
                // 96 image.
                if (dpi >= 192) return AddinImages.expanded_192;
                else if (dpi >= 144) return AddinImages.expanded_144;
                else if (dpi >= 120) return AddinImages.expanded_120;
                else return AddinImages.expanded_96;
            }
        }

        private class ArrowRightImage : DpiImage
        {
            protected override Image GetImage()
            {
                if (dpi >= 192) return AddinImages.collapsed_192;
                else if (dpi >= 144) return AddinImages.collapsed_144;
                else if (dpi >= 120) return AddinImages.collapsed_120;
                else return AddinImages.collapsed_96;
            }
        }

        public static DpiImage ArrowDown = new ArrowDownImage();
        public static DpiImage ArrowRight = new ArrowRightImage();
    }
}
