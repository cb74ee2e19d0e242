namespace ProjectRingMenu.Localize {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LocalizeAttribute {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizeAttribute() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ProjectRingMenu.Localize.LocalizeAttribute", typeof(LocalizeAttribute).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   ActiveBackGroundColor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string activeBackGroundColor {
            get {
                return ResourceManager.GetString("activeBackGroundColor", resourceCulture);
            }
        }

        /// <summary>
        ///   BackgroundColor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string backgroundColor {
            get {
                return ResourceManager.GetString("backgroundColor", resourceCulture);
            }
        }

        /// <summary>
        ///   アクションタイプ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string descriptionActionType {
            get {
                return ResourceManager.GetString("descriptionActionType", resourceCulture);
            }
        }

        /// <summary>
        ///   FontColor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string fontColor {
            get {
                return ResourceManager.GetString("fontColor", resourceCulture);
            }
        }

        /// <summary>
        ///   ディスクリプション に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string hasAutoLocation {
            get {
                return ResourceManager.GetString("hasAutoLocation", resourceCulture);
            }
        }

        /// <summary>
        ///   回転アニメーション に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string hasRotatingAnimation {
            get {
                return ResourceManager.GetString("hasRotatingAnimation", resourceCulture);
            }
        }

        /// <summary>
        ///   Opacity に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string opacity {
            get {
                return ResourceManager.GetString("opacity", resourceCulture);
            }
        }

        /// <summary>
        ///   回転レート に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string rotatingRate {
            get {
                return ResourceManager.GetString("rotatingRate", resourceCulture);
            }
        }

        /// <summary>
        ///   アニメーションレート に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string showingRate {
            get {
                return ResourceManager.GetString("showingRate", resourceCulture);
            }
        }

        /// <summary>
        ///   アニメーションタイプ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string showingType {
            get {
                return ResourceManager.GetString("showingType", resourceCulture);
            }
        }

        /// <summary>
        ///   ShowUnknownMenu に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string showUnknownMenu {
            get {
                return ResourceManager.GetString("showUnknownMenu", resourceCulture);
            }
        }

        /// <summary>
        ///   サイズタイプ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string sizeType {
            get {
                return ResourceManager.GetString("sizeType", resourceCulture);
            }
        }
    }
}
