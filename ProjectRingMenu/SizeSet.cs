/*
 * Supplies fixed size presets for the menu. SizeSet is a plain holder of icon, description, item
 * and radius measurements plus a font size; GetSizeSetHelper fills one from fixed tables per
 * SizeType and gives the description line length per tier. Auto is resolved from the primary
 * screen's resolution by GetAutoSizeType before either table is consulted.
 */
using ProjectRingMenu.Localize;
using System.Windows.Forms;

namespace ProjectRingMenu {
    /// <summary>
    /// Every field starts at zero and no property validates its value, so a SizeSet that no preset
    /// filled reports zero for all sizes.
    /// </summary>
    public class SizeSet {
        private double width;
        private double height;
        private int fontSize;
        private double iconHeight;
        private double iconWidth;
        private double descriptionHeight;
        private double descriptionWidth;
        private double marginUnit;
        private double radiusRate;
        private double defaultRadius;

        public double Width {
            get { return width; }
            set { width = value; }
        }

        public double Height {
            get { return height; }
            set { height = value; }
        }

        public int FontSize {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public double IconHeight {
            set { iconHeight = value; }
            get { return iconHeight; }
        }

        public double IconWidth {
            set { iconWidth = value; }
            get { return iconWidth; }
        }

        public double DescriptionHeight {
            set { descriptionHeight = value; }
            get { return descriptionHeight; }
        }

        public double DescriptionWidth {
            set { descriptionWidth = value; }
            get { return descriptionWidth; }
        }

        public double MarginUnit {
            set { marginUnit = value; }
            get { return marginUnit; }
        }

        public double RadiusRate {
            set { radiusRate = value; }
            get { return radiusRate; }
        }

        public double DefaultRadius {
            set { defaultRadius = value; }
            get { return defaultRadius; }
        }
    }

    /// <summary>
    /// サイズアクセスクラス
    /// </summary>
    public static class GetSizeSetHelper {
        /// <summary>
        /// SizeSetクラスを取得
        /// </summary>
        /// <param name="sizeType">欲しいサイズ</param>
        /// <returns>SizeSetクラス</returns>
        public static SizeSet GetSizeSet(SizeType sizeType) {
            // Created before the switch so an unlisted SizeType value falls through to the default
            // branch and returns an all-zero set rather than null.
            SizeSet returnValue = new SizeSet();
            switch (sizeType) {
                case SizeType.Auto:
                    // Auto recurses exactly once: GetAutoSizeType only returns Large, Medium or
                    // Small, so the nested call takes a concrete branch and the first instance is
                    // discarded.
                    returnValue = GetSizeSet(GetAutoSizeType());
                    break;
                case SizeType.Large:
                    returnValue.IconHeight = 48;
                    returnValue.IconWidth = 48;
                    returnValue.DescriptionWidth = 200;
                    returnValue.DescriptionHeight = 80;

                    returnValue.Height = 85;
                    returnValue.Width = 80;
                    returnValue.FontSize = 12;
                    // MarginUnit, RadiusRate and DefaultRadius scale with the tier: 5, 5 and 150
                    // here, three quarters of that for Medium (3.75, 3.75, 112) and half for Small
                    // (2.5, 2.5, 75).
                    returnValue.MarginUnit = 5;
                    returnValue.RadiusRate = 5;
                    returnValue.DefaultRadius = 150;
                    break;
                case SizeType.Medium:
                    returnValue.IconHeight = 32;
                    returnValue.IconWidth = 32;
                    returnValue.DescriptionWidth = 150;
                    returnValue.DescriptionHeight = 60;

                    returnValue.Height = 62.5;
                    returnValue.Width = 56.25;
                    returnValue.FontSize = 10;
                    returnValue.MarginUnit = 3.75;
                    returnValue.RadiusRate = 3.75;
                    returnValue.DefaultRadius = 112;
                    break;
                case SizeType.Small:
                    returnValue.IconHeight = 16;
                    returnValue.IconWidth = 16;
                    returnValue.DescriptionWidth = 100;
                    returnValue.DescriptionHeight = 40;

                    returnValue.Height = 45;
                    returnValue.Width = 42;
                    returnValue.FontSize = 9;
                    returnValue.MarginUnit = 2.5;
                    returnValue.RadiusRate = 2.5;
                    returnValue.DefaultRadius = 75;
                    break;
                default:
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// descriptionが表示される長さをとってくる関数
        /// </summary>
        /// <param name="sizeType"></param>
        /// <returns></returns>
        public static int lineStringMax(SizeType sizeType) {
            // Starts at 0, which is returned for an unlisted SizeType; Auto resolves through
            // GetAutoSizeType as in GetSizeSet, and Medium and Small share the limit 11.
            int returnValue = 0;
            switch (sizeType) {
                case SizeType.Auto:
                    returnValue = lineStringMax(GetAutoSizeType());
                    break;
                case SizeType.Large:
                    returnValue = 13;
                    break;
                case SizeType.Medium:
                    returnValue = 11;
                    break;
                case SizeType.Small:
                    returnValue = 11;
                    break;
                default:
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// 自動でサイズを返す
        /// </summary>
        /// <returns></returns>
        public static SizeType GetAutoSizeType() {
            // Reads only the primary screen's full bounds through Windows Forms, so other monitors
            // and the taskbar area play no part.
            double width, height;

            width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            // Large needs both dimensions strictly above 1280 by 1024, Medium at least 1024 by
            // 768. Examples: 1920x1080 gives Large, exactly 1280x1024 gives Medium, 1366x768 gives
            // Medium, and 800x600 gives Small.
            if (width > 1280 && height > 1024) {
                return SizeType.Large;
            } else if (width >= 1024 && height >= 768) {
                return SizeType.Medium;
            } else {
                return SizeType.Small;
            }
        }
    }


}
