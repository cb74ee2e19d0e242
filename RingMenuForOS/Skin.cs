/*
 * Loads a ring menu skin from a skin XML file whose skin/name, skin/metaData, skin/style and
 * skin/setting elements give a name and three paths relative to the skin file's directory. The
 * constructor reads a RingMenuSetting and a XAML Style when their paths are non-empty, and on
 * request walks the metadata file to build RingMenuItems. Each item is cached twice, by its name
 * attribute and, in reverse, by its label. GetSkin wraps the constructor and returns null instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Input;
using ProjectRingMenu;

namespace RingMenuForOS
{
    /// <summary>
    /// スキンファイルを管理するクラス。
    /// </summary>
    class Skin
    {
        /// <summary>
        /// スキンファイルの名前。
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }
        private string _name;

        /// <summary>
        /// メタデータのファイルパス。
        /// </summary>
        public string MetadataFilePath { get { return _metadataFilePath; } set { _metadataFilePath = value; } }
        private string _metadataFilePath;

        /// <summary>
        /// スキンファイルのファイルパス。
        /// </summary>
        public string StyleFilePath { get { return _styleFilePath; } set { _styleFilePath = value; } }
        private string _styleFilePath;

        /// <summary>
        /// リングメニューの設定ファイル
        /// </summary>
        public string SettingFilePath { get { return _settingFilePath; } set { _settingFilePath = value; } }
        private string _settingFilePath;
        /// <summary>
        /// スキンファイルのあるディレクトリパス。
        /// </summary>
        public string SkinDirectoryPath { get { return _skinDirectoryPath; } set { _skinDirectoryPath = value; } }
        private string _skinDirectoryPath;

        /// <summary>
        /// リングメニューの設定
        /// </summary>
        public RingMenuSetting Setting { get { return this._setting; } set { this._setting = value; } }
        private RingMenuSetting _setting;

        /// <summary>
        /// スキンファイルから読み込んだスタイル。
        /// </summary>
        public Style Style { get { return this._style; } set { this._style = value; } }
        private Style _style;

        /// <summary>
        /// キャッシュされたRingMenuItemを格納しているディクショナリ。
        /// キーはメタデータに記されたname属性。
        /// </summary>
        public Dictionary<string, RingMenuItem> cacheRingMenuItemDictionary { get; set; }

        /// <summary>
        /// Maps an item's label back to the name attribute it was cached under, filled alongside
        /// cacheRingMenuItemDictionary.
        /// </summary>
        public Dictionary<string, string> cacheMenuLabel { get; set; }

        public Skin(string skinFilePath,bool isLoadContent)
        {
            // The directory plus a trailing "/" lets the relative paths below be joined by plain
            // string concatenation.
            SkinDirectoryPath = Path.GetDirectoryName(skinFilePath) + "/";
            cacheMenuLabel = new Dictionary<string, string>();
            cacheRingMenuItemDictionary = new Dictionary<string, RingMenuItem>();

            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched.
            doc.XmlResolver = null;
            doc.Load(skinFilePath);
            // All four elements must exist; a missing one makes SelectSingleNode return null and
            // InnerText throw.
            this.Name = doc.SelectSingleNode("skin/name").InnerText;
            this.MetadataFilePath = doc.SelectSingleNode("skin/metaData").InnerText;
            this.StyleFilePath = doc.SelectSingleNode("skin/style").InnerText;
            this.SettingFilePath = doc.SelectSingleNode("skin/setting").InnerText;

            // An empty setting element leaves Setting null, and an empty style element leaves
            // Style null.
            if (SettingFilePath != "") {
                Setting = new RingMenuSetting();
                Setting.loadSettingFromXML(SkinDirectoryPath + SettingFilePath);
            }

            if (StyleFilePath != "") {
                // The file must parse as XAML with a Style at its root, or the cast throws.
                using (XmlTextReader xtr = new XmlTextReader(SkinDirectoryPath + StyleFilePath)) {
                    xtr.XmlResolver = null;
                    Style = (Style)XamlReader.Load(xtr);
                }
            }

            // When isLoadContent is false the metadata file is never opened and both caches stay
            // empty.
            if (isLoadContent) {
                XmlDocument docMetadata = new XmlDocument();
                docMetadata.XmlResolver = null;
                docMetadata.Load(SkinDirectoryPath + MetadataFilePath);

                // Walks the children of the document's last child node, normally the root element.
                foreach (XmlNode node in docMetadata.LastChild.ChildNodes) {
                    this.recurrenceCreateMetadata(node);
                }
            }
        }

        /// <summary>
        /// Any failure while reading files, parsing XML or XAML, or loading the setting is reported
        /// only as a null result.
        /// </summary>
        public static Skin GetSkin(string skinFilePath, bool isLoadContent) {
            try {
                return new Skin(skinFilePath, isLoadContent);
            }catch{
                return null;
            }
        }



        /// <summary>
        /// A node with a name attribute becomes one cached item and its children are not visited; a
        /// node without one is treated as a group and searched recursively.
        /// </summary>
        private void recurrenceCreateMetadata(XmlNode parentNode)
        {
            if (parentNode.Attributes["name"] != null) {
                RingMenuItem tree = this.getRingMenuItem(parentNode);

                
                    tree.ShortcutKey = this.getShortcutKey(tree.Label);
                    // A repeated name or label (an empty one included) takes the later item.
                    cacheRingMenuItemDictionary[parentNode.Attributes["name"].Value] = tree;
                    cacheMenuLabel[tree.Label] = parentNode.Attributes["name"].Value;
                
            } else {
                foreach (XmlNode childNode in parentNode.ChildNodes)
                   this.recurrenceCreateMetadata(childNode);
            }
        }

        /// <summary>
        /// Only the first "&amp;" counts, and the character after it is converted to a Key:
        /// "&amp;File" yields Key.F; a character KeyConverter rejects yields Key.None.
        /// </summary>
        private Key getShortcutKey(string labelText)
        {
            if (labelText.Contains("&")) {
                int pos = labelText.IndexOf("&");
                // A marker at the end of the label names no key.
                if (pos == labelText.Length - 1) return Key.None;
                char key = labelText[pos + 1];
                KeyConverter conv = new KeyConverter();
                try {
                    return (Key)conv.ConvertFromString(key.ToString());
                } catch {
                    return Key.None;
                }
            } else return Key.None;
        }

        private RingMenuItem getRingMenuItem(XmlNode node)
        {
            // A null node gives a bare item with HasMetaData left unset.
            RingMenuItem item = new RingMenuItem();
            if(node !=null){
            item.HasMetaData = true;

            // Every attribute is optional; an absent one leaves the item's own default.
            if (node.Attributes["label"] != null)
                item.Label = node.Attributes["label"].Value;

            if (node.Attributes["icon"] != null)
                item.IconPath = node.Attributes["icon"].Value;

            if (node.Attributes["description"] != null)
                item.Description = node.Attributes["description"].Value;

            if (node.Attributes["link"] != null)
                item.MethodName = node.Attributes["link"].Value;

            if (node.Attributes["value"] != null)
                item.Value = node.Attributes["value"].Value;

            // A SoundSetting is attached as Tag even when neither sound attribute is present.
            SoundSetting setting = new SoundSetting();
            item.Tag = setting;

            if (node.Attributes["action"] != null)
                setting.ActionWaveSound = node.Attributes["action"].Value;

            if (node.Attributes["enter"] != null)
                setting.EnterWaveSound = node.Attributes["enter"].Value;
            }
            return item;
        }
        }
}
