/*
 * Models one entry of a ring menu tree: its label, value, icon, description, shortcut key, check
 * state and event handlers, plus a child collection. The constructor subscribes to that
 * collection's AddedItem event, so each item added to it gets this entry as ParentMenuItem. Most
 * content setters raise isChangedValue, which together with CacheCanvas is internal state for
 * other code in the assembly; nothing here clears the flag. Handlers attached to Click, Enter,
 * Leave and ButtonAction are raised through the internal invoke methods, with this item as sender,
 * or handed out by name through GetEventDelegates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using System.ComponentModel;
using ProjectRingMenu.Localize;

namespace ProjectRingMenu {
    public class RingMenuItem {

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool isCheckable = false;

        // 親メニュー
        RingMenuItem parentMenuItem;

        /// <summary>
        /// The collection is created with this item as its owner, and the handler is attached
        /// before anything can be added, so every child added through it is parented here.
        /// </summary>
        public RingMenuItem() {
            this.items = new RingMenuItemCollection(this);
            this.items.AddedItem += new AddeddRingMenuEventHandler(this.items_AddedItem);
        }

        /// <summary>
        /// 変更したかどうかをしらべるフラグ
        /// </summary>
        internal bool isChangedValue {
            get;
            set;
        }

        /// <summary>
        /// Cacheされたキャンバス
        /// </summary>
        internal Canvas CacheCanvas {
            get;
            set;
        }

        /// <summary>
        /// Runs after items are added to this item's collection and points each new child back at
        /// this item; a child added to another item's collection later is re-pointed to that item.
        /// </summary>
        private void items_AddedItem(object sender, AddedRingMEnuEventArgs e) {
            foreach (RingMenuItem item in e.newItems) {
                item.parentMenuItem = this;
            }
        }

        #region メソッドのプロパティ
        //Act
        IconLodingType loadingType = IconLodingType.Image;

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("Act")]
        [Browsable(true)]
        public IconLodingType LoadingType {
            get { return loadingType; }
            set { loadingType = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        object tag = "";

        public object Tag {
            get { return tag; }
            set {
                // The flag is raised on every assignment, even when the value is unchanged;
                // LoadingType, IsCheckable, CheckState, IsEnable, Visible, HasMetaData and Items
                // never raise it.
                isChangedValue = true;
                tag = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        string methodName = "";

        public string MethodName {
            get { return methodName; }
            set {
                isChangedValue = true;
                methodName = value;
            }
        }

        // チェックされているかどうか
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        CheckState checkState = CheckState.UnChecked;

        /// <summary>
        /// checkするときの値
        /// </summary>
        CheckState checkStateType = CheckState.Checked;

        /// <summary>
        /// IsCheckable is stored only; neither the CheckState setter nor changeCheckState looks at
        /// it.
        /// </summary>
        public bool IsCheckable {
            get { return isCheckable; }
            set { isCheckable = value; }
        }

        public CheckState CheckState {
            get { return checkState; }
            set {
                // Remembers the last state other than UnChecked in checkStateType, so that
                // changeCheckState can toggle back to it. Example: setting Indeterminate and then
                // UnChecked leaves checkStateType at Indeterminate, and the next toggle restores
                // Indeterminate rather than Checked.
                if (value == CheckState.Checked) {
                    checkStateType = CheckState.Checked;
                } else if (value == CheckState.Indeterminate) {
                    checkStateType = CheckState.Indeterminate;
                }
                checkState = value;
            }
        }

        /// <summary>
        /// CheckStateの値を変更をする
        /// </summary>
        /// <remarks>
        /// 外部からは使用しない
        /// </remarks>
        internal void changeCheckState() {
            // Toggles between UnChecked and the remembered state, which is Checked until
            // CheckState is set otherwise. It writes the field directly, so checkStateType stays
            // as it was, IsCheckable is not consulted and isChangedValue is not raised.
            if (CheckState != CheckState.UnChecked) {
                checkState = CheckState.UnChecked;
                return;
            }
            checkState = checkStateType;
        }

        /// <summary>
        /// Read-only; null until this item is added to some item's collection.
        /// </summary>
        public RingMenuItem ParentMenuItem {
            get { return parentMenuItem; }
        }
        #endregion

        #region 単なるプロパティ

        //Action
        // ショートカットキー
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        protected Key shortcutKey = Key.None;

        public Key ShortcutKey {
            get { return shortcutKey; }
            set {
                isChangedValue = true;
                shortcutKey = value;
            }
        }

        //Appearance
        // ラベル
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        string label = "";
        public string Label {
            get { return label; }
            set {
                isChangedValue = true;
                label = value;
            }
        }

        // 値
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        string value;

        public string Value {
            get { return this.value; }
            set {
                isChangedValue = true;
                this.value = value;
            }
        }

        // アイコン画像のパス
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        string iconPath = "";

        public string IconPath {
            get { return iconPath; }
            set {
                isChangedValue = true;
                iconPath = value;
            }
        }

        //説明文へのコントロールの埋め込み
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        UserControl descriptionControl;

        public UserControl DescriptionControl {
            get { return descriptionControl; }
            set {
                isChangedValue = true;
                descriptionControl = value;
            }
        }
    


        // アイコン
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        Image image;

        public Image Image {
            get { return image; }
            set {
                // A null value is ignored, so this setter keeps the current image instead of
                // clearing it.
                if(value != null){
                    // A WPF element can have only one logical parent, so an image still attached
                    // elsewhere is rejected before any state changes.
                    if (value.Parent != null) {
                        throw new System.InvalidOperationException("Specified element is already the logical child of another element. Disconnect it first.");
                    }
                isChangedValue = true;
                image = value;
                }
            }
        }

        // アイコンのキャンバス
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        Canvas imageCanvas;

        public Canvas ImageCanvas {
            get { return imageCanvas; }
            set {
                if (value != null) {
                    // Same rules as Image: null leaves the current canvas in place, and a canvas
                    // that already has a logical parent throws.
                    if (value.Parent != null) {
                        throw new System.InvalidOperationException("Specified element is already the logical child of another element. Disconnect it first.");
                    }
                    isChangedValue = true;
                    imageCanvas = value;
                }
            }
        }

        // 有効かどうか
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        bool isEnable = true;

        /// <summary>
        /// IsEnable, Visible and HasMetaData are plain flags; this class reads none of them itself.
        /// </summary>
        public bool IsEnable {
            get { return isEnable; }
            set { isEnable = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        bool visible = true;

        public bool Visible {
            get { return visible; }
            set { visible = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        bool hasMetaData;
        public bool HasMetaData {
            get { return hasMetaData; }
            set { hasMetaData = value; }
        }

        // ディスクリプション
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        string description = "";

        public string Description {
            get { return description; }
            set {
                isChangedValue = true;
                this.description = value;
            }
        }
        //子要素
        RingMenuItemCollection items;

        /// <summary>
        /// Content visibility tells the designer serializer to write the collection's items rather
        /// than replace the collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public RingMenuItemCollection Items {
            get { return items; }
            set {
                // An assigned collection is owned by this item like the one the constructor makes,
                // so items added to it later get this item as their ParentMenuItem.
                items.AddedItem -= new AddeddRingMenuEventHandler(this.items_AddedItem);
                // The value must not be null, as the next line dereferences it; this setter does
                // not change ParentMenuItem of items already inside the assigned collection.
                items = value;
                items.parentItem = this;
                items.AddedItem += new AddeddRingMenuEventHandler(this.items_AddedItem);
            }
        }
        #endregion
        //オーバライドのメソッドのイベント
        //Actionのイベント
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event RoutedEventHandler ButtonAction;

        /// <summary>
        /// Calls each handler of ButtonAction in subscription order with this item as sender; an
        /// exception from one handler stops the remaining ones and reaches the caller. The Click,
        /// Enter and Leave invokers below follow the same pattern.
        /// </summary>
        internal void invokeHandlerActionRingMenu(RoutedEventArgs e) {
            if (ButtonAction != null) {
                foreach (RoutedEventHandler handler in ButtonAction.GetInvocationList()) {
                    handler(this, e);
                }
            }
        }
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event RoutedEventHandler Click;

        internal void invokeHandlerClickRingMenu(RoutedEventArgs e) {
            if (Click != null) {
                foreach (RoutedEventHandler handler in Click.GetInvocationList()) {
                    handler(this, e);
                }
            }
        }

        //Appearanceのイベント
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event MouseEventHandler Enter;

        internal void invokeHandlerEnterRingMenu(MouseEventArgs e) {
            if (Enter != null) {
                foreach (MouseEventHandler handler in Enter.GetInvocationList()) {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// イベント名からイベントのデリゲートを取得するメソッド
        /// </summary>
        internal Delegate[] GetEventDelegates(string eventName) {
            if (eventName == "Click") {
                if (Click != null) {
                    return Click.GetInvocationList();
                }
            } else if (eventName == "Enter") {
                if (Enter != null) {
                    return Enter.GetInvocationList();
                }
            } else if (eventName == "Leave") {
                if (Leave != null) {
                    return Leave.GetInvocationList();
                }
            } else if (eventName == "ButtonAction") {
                if (ButtonAction != null) {
                    return ButtonAction.GetInvocationList();
                }
            }
            return null;
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event MouseEventHandler Leave;

        /// <summary>
        /// Leave is raised the same way as Enter, with the mouse arguments passed through
        /// unchanged.
        /// </summary>
        internal void invokeHandlerLeaveRingMenu(MouseEventArgs e) {
            if (Leave != null) {
                foreach (MouseEventHandler handler in Leave.GetInvocationList()) {
                    handler(this, e);
                }
            }
        }
    }
}
