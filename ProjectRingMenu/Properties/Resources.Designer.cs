namespace ProjectRingMenu.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ProjectRingMenu.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   チェック状態のアイテムに付けるマーク。
        /// </summary>
        internal static global::System.Drawing.Bitmap Check2 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Check2", resourceCulture)));
            }
        }
        
        /// <summary>
        ///   中間状態のアイテムに付けるマーク。
        /// </summary>
        internal static global::System.Drawing.Bitmap Indeterminate2 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Indeterminate2", resourceCulture)));
            }
        }
    }
}
