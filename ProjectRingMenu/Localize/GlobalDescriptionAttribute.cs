/*
 * Supplies a localized description attribute: the constructor's string is used as a resource key,
 * and each read of Description looks it up in the LocalizeAttribute resources for the current UI
 * culture.
 */
using System.Text;
using System.Resources;
using System.ComponentModel;

namespace ProjectRingMenu.Localize {
    public class GlobalDescriptionAttribute : DescriptionAttribute {

        private static ResourceManager ResourceManager = new ResourceManager("ProjectRingMenu.Localize.LocalizeAttribute", typeof(GlobalDescriptionAttribute).Assembly);

        public GlobalDescriptionAttribute(string value) : base(value) {
        }

        // valueはResourceManagerから取得する文字列のキー
        public override string Description {
            get {
                return ResourceManager.GetString(DescriptionValue);
            }
        }
    }
}
