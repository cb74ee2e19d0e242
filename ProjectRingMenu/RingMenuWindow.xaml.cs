/*
 * Shows a ring menu in a transparent, topmost full-screen window: the visible items of a
 * RingMenuItemCollection become buttons on a circle around mousePoint, and a central panel shows
 * the active item's breadcrumbs, label and description. showMenus installs global mouse and
 * keyboard hooks, builds the panel and the named rotate transforms, then addRingMenuItems lays the
 * items out. Keys and the wheel rotate the ring through Storyboards and move ActiveButton along
 * showedItems. doButtonAction either runs an item's action or descends into its sub-items, and
 * showParentMenu climbs back. clearRingMenuWindow releases the hooks and resets the shared state,
 * and loadXml builds the item tree from an XML file.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.Text;
using System.Windows; 
using System.Windows.Controls; 
using System.Windows.Documents;
using System.Windows.Input; 
using System.Windows.Media; 
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation; 
using System.Windows.Shapes; 
using System.Xml;
using System.Xml.XPath;
using System.ComponentModel; 
using System.Reflection; 
using System.Windows.Interop; 
using System.Windows.Markup;
using System.Windows.Threading;

namespace ProjectRingMenu
{
    public partial class RingMenuWindow : Window
    {
        /// <summary>
        /// Foreground window captured in showMenus just before the menu takes focus; closeTranHwnd
        /// hands the foreground back to it when this window still holds it.
        /// </summary>
        private int workingWindowHandle;
        /// <summary>
        /// Buttons in the order createRingMenu built them, which is the order of their slots around
        /// the ring starting from the top. Neighbour moves, shortcut lookup and the Shift+arrow
        /// jumps all index into it, and clearRingMenuWindow and addRingMenuItems empty it.
        /// </summary>
        private List<RingMenuButton> showedItems = new List<RingMenuButton>();
        /// <summary>
        /// rotateLeft and rotateRight divide it by the number of shown buttons to get one step,
        /// e.g. 360 / 8 = 45 degrees.
        /// </summary>
        private double showingAreaAngle = 360;//アイテムを表示する範囲の角度
        /// <summary>
        /// Direction of the last rotation request: true after rotateRight, false after rotateLeft.
        /// activateNeighborButton reads it to move to the next or the previous button, and the
        /// animated rotations use it to refuse a reversal while a rotation Storyboard is still
        /// running.
        /// </summary>
        private bool isForwarding;

        /// <summary>
        /// rotateLeft and rotateRight ignore all input while it is set; setShowingAnimation and
        /// setOpacityAnimation set it, and showingStoryBoard_Completed and
        /// opacityStoryBoard_Completed clear it.
        /// </summary>
        private bool isShowing;//アニメーション中の演出が流れている間はtrue
        /// <summary>
        /// Computed as DefaultRadius + item count × RadiusRate; with, say, DefaultRadius 100 and
        /// RadiusRate 5, eight items give a radius of 140.
        /// </summary>
        private double tempoRadius;//回転の途中によってコントロールを表示するのに使うラインの長さを保存しておくので、現在の表示中のアイテムの数でコントロールを表示する場所が決定する

        /// <summary>
        /// Item currently flying in as a preview during the animated entrance;
        /// showingStoryBoard_Completed turns it into a real button when its step ends.
        /// </summary>
        private RingMenuItem showingItem;
        /// <summary>
        /// Index of showingItem inside RingMenuItemCollection, counting hidden items as well, so it
        /// can be larger than the number of buttons placed so far.
        /// </summary>
        private int showingItemCount;
        private RingMenuItemCollection currentRingMenuItemCollection;//現在表示しているコレクション

        /// <summary>
        /// Centre of the ring in screen pixels. The circle positions, the rotate transform centres
        /// and the description panel are all laid out from it, and checkMousePoint may pull it
        /// inward so the ring fits on its screen.
        /// </summary>
        internal Point mousePoint;
        /// <summary>
        /// Backing field of ActiveButton; clearRingMenuWindow sets it to null, and rotateLeft and
        /// rotateRight dereference it.
        /// </summary>
        private RingMenuButton activeButton;

        private RingMenu ringMenuBase;//メニューリングの親

        /// <summary>
        /// Starts at the angle addRingMenuItems receives, -90 in every call shown here, grows by
        /// anglePerItem after each real button and is folded back by 360 once it passes 360.
        /// </summary>
        private double currentShowingAngle;//アイテム一つずつ追加するときに使う角度
        private double anglePerItem;//一つあたりの角度
        /// <summary>
        /// Collection being laid out; the entrance chain reads it by index through
        /// showingItemCount, so it must stay the collection passed to addRingMenuItems until that
        /// chain ends.
        /// </summary>
        public RingMenuItemCollection RingMenuItemCollection { get; set; }
        /// <summary>
        /// Seconds each animated entrance step takes: ShowingRate divided by the collection's item
        /// count, e.g. ShowingRate 0.6 with 6 items gives 0.1 s per item.
        /// </summary>
        private double showingTimePerItem;
        private Storyboard storyBoard;//メインのメニュー用のストーリーボード
        private MouseHook mouseHook = null;//マウスフック用フックオブジェクト
        private KeyboardHook keyboardHook = null;//キーボードフック用のオブジェクト

        private bool isAnimating = false;//アニメーション中はtrue
        private DescriptionCanvas descriptionCanvas;//説明文章が表示されるキャンバス

        private List<double> angleList = new List<double>();//アイテムを追加するときに使う角度
        private List<Point> pointList = new List<Point>();//回転時に使うポイントリスト
        /// <summary>
        /// Last shortcut key converted in checkShortcutKeys, compared with the next one to count
        /// repeated presses; showMenus resets it to Key.None.
        /// </summary>
        private Key previousKey;
        /// <summary>
        /// How many times in a row previousKey was pressed; when several buttons share that
        /// shortcut it picks which of them becomes active.
        /// </summary>
        private int keyCount;
        /// <summary>
        /// Keys whose key-down the hook saw while the menu was open; only these have their key-up
        /// cancelled, so a key already held before the menu opened still releases normally.
        /// </summary>
        private List<System.Windows.Forms.Keys> pressedKeyList = new List<System.Windows.Forms.Keys>();
        /// <summary>
        /// Rotation steps queued into the current storyBoard; storyBoard_Completed moves
        /// ActiveButton this many times so the selection catches up with the finished rotation.
        /// </summary>
        private int countRotate = 0;
        /// <summary>
        /// Angle added in the current burst of animated rotation; a burst stops accepting steps
        /// once it reaches 90 degrees in either direction, until the Storyboard completes and a new
        /// burst begins.
        /// </summary>
        private double currentRotateCheckAngle = 0;
        /// <summary>
        /// Absolute target angle of the ring's rotation, accumulated without wrapping by every
        /// step, e.g. three left steps of 45 give 135; reset to 0 whenever a new set of items is
        /// shown.
        /// </summary>
        private double currentAngle = 0;
        /// <summary>
        /// Pixel sizes for buttons, icons, fonts, margins, radius and panel, picked by
        /// ringMenuBase.SizeType in setRingMenuBase and again in showMenus.
        /// </summary>
        private SizeSet sizeSet;

        /// <summary>
        /// Type of the source object, looked up by name in showMenus; setMethodToItem binds the
        /// items' MethodName values to methods found on it.
        /// </summary>
        private Type baseType;

        private StackPanel navigationPanel;//メニューのナビゲーションを表示するパネル
        private TextBlock activeTitle;//アクティブなアイテムのタイトル
        private TextBlock activeDescription;//アクティブなアイテムの説明文章
        private Canvas descriptionContentCanvas;//説明文章を格納するキャンバス
        /// <summary>
        /// Set when the left button goes down on the description panel; while set, each hooked
        /// mouse event drags MovingCanvas by the cursor's movement.
        /// </summary>
        private bool isMouseDownLeft;
        /// <summary>
        /// Set once a drag has actually moved the panel, so releasing the left button on the panel
        /// then does not close the menu.
        /// </summary>
        private bool isMovedWindow;

        /// <summary>
        /// Win32 system-command message and its restore code, posted by RestoreWMSysCommand to
        /// bring the window out of a maximized or minimized state.
        /// </summary>
        private const int WM_SYSCOMMAND = 274;
        private const int SC_RESTORE = 61728;

        /// <summary>
        /// 表示しているアイテムのリスト
        /// </summary>
        public List<RingMenuButton> ShowedItems
        {
            get { return this.showedItems; }
            // Replacing the list swaps the buttons that every index-based navigation method reads.
            set { this.showedItems = value; }
        }

        /// <summary>
        /// アクティブになったアイテムを前面に表示する
        /// </summary>
        /// <param name="newElement">新しくアクティブになったアイテム</param>
        /// <param name="oldElement">前のアクティブなアイテム</param>
        private void setZIndex(FrameworkElement newElement, FrameworkElement oldElement)
        {
            // Nothing changes while either button is null, as when activeButton is still null
            // after clearRingMenuWindow and there is no outgoing button.
            if (newElement != null && oldElement != null)
            {
                // Parent is the per-button canvas built by createRingMenu; lowering the old one to
                // 0 and raising the new one to 5 keeps an expanded label on top of its neighbours.
                Panel.SetZIndex(oldElement.Parent as UIElement, 0);
                Panel.SetZIndex(newElement.Parent as UIElement, 5);
            }
        }

        /// <summary>
        /// 説明文章にアイテムの内容を設定する
        /// </summary>
        /// <param name="item">表示するアイテム</param>
        private void setDescription(RingMenuItem item)
        {
            // The content canvas is emptied and activeDescription is rebuilt on every activation,
            // so the panel holds either the item's own DescriptionControl or a fresh TextBlock,
            // never both.
            this.descriptionContentCanvas.Children.Clear();
            this.createDescriptionContentText();
            if (item.DescriptionControl != null)
            {
                // A WPF element can have only one parent, so a DescriptionControl still hosted
                // elsewhere, such as in this canvas from an earlier activation, is detached first;
                // the cast expects that parent to be a Canvas.
                if (item.DescriptionControl.Parent != null)
                {
                    (item.DescriptionControl.Parent as Canvas).Children.Remove((UIElement)item.DescriptionControl);
                }
                this.descriptionContentCanvas.Children.Add((UIElement)item.DescriptionControl);
            }
            else
            {
                this.descriptionContentCanvas.Children.Add(this.activeDescription);
            }
            string label = item.Label;
            string description = item.Description;
            // Heights go back to the base size before measuring, so growth made for a long earlier
            // description does not carry over to a short one.
            this.descriptionCanvas.MinHeight = this.sizeSet.DescriptionHeight;
            System.Windows.Shapes.Rectangle rectangle = this.descriptionCanvas.Rectangle;
            rectangle.MinHeight = this.sizeSet.DescriptionHeight;
            this.activeTitle.Inlines.Clear();
            this.setInlineWithUnderLine(label, this.activeTitle.Inlines);
            this.activeDescription.Text = description;
            // Forces a layout pass so that the ActualHeight values read below reflect the new
            // title and text rather than the previous item's.
            this.navigationPanel.UpdateLayout();
            double contentHeight = 0;
            if (item.DescriptionControl != null)
            {
                contentHeight = item.DescriptionControl.ActualHeight + this.activeTitle.ActualHeight;
            }
            else
            {
                contentHeight = this.activeDescription.ActualHeight + this.activeTitle.ActualHeight;
            }
            // Room for title and body is the panel height less four margins and the breadcrumb
            // row. E.g. DescriptionHeight 200, MarginUnit 5 and a 20-pixel breadcrumb row leave
            // 160; content measuring 190 makes the panel and its background rectangle 30 taller.
            double maxContentHeight = this.sizeSet.DescriptionHeight - this.sizeSet.MarginUnit * 4 - this.navigationPanel.ActualHeight;
            if (contentHeight > maxContentHeight)
            {//収まらない分だけ説明文章の領域を広げる
                double gap = contentHeight - maxContentHeight;
                this.descriptionCanvas.MinHeight += gap;
                rectangle.MinHeight += gap;
            }
        }

        /// <summary>
        /// 略して表示しているアイテムのラベルをすべて表示する
        /// </summary>
        /// <param name="button">対象のボタン</param>
        private void showAllItemLabel(RingMenuButton button)
        {
            // The label is measured before and after swapping in the full text; both UpdateLayout
            // calls are needed so ActualHeight is current each time.
            button.LabelTextBlock.UpdateLayout();
            double previousHeight = button.LabelTextBlock.ActualHeight;
            button.LabelTextBlock.Inlines.Clear();
            this.setInlineWithUnderLine(button.BaseItem.Label, button.LabelTextBlock.Inlines);
            button.LabelTextBlock.UpdateLayout();
            // Only growth is applied: a label going from two 15-pixel lines to four adds 30 to the
            // button, its canvas and, for a disabled button, the cover canvas; returnNormalView
            // later resets all of them to the base height.
            double gap = button.LabelTextBlock.ActualHeight - previousHeight;
            if (gap > 0)
            {
                button.MinHeight += gap;
                if (!button.IsEnabled)
                {
                    button.EnableCanvas.MinHeight = button.MinHeight;
                }
                button.BaseCanvas.MinHeight += gap;
            }
        }

        /// <summary>
        /// すべて表示していたアイテムのラベルを略した表示に戻す
        /// </summary>
        /// <param name="button">対象のボタン</param>
        private void returnNormalView(RingMenuButton button)
        {
            // Re-abbreviates to two lines by the same getAdjustText rule createRingMenu used, then
            // restores the base heights that showAllItemLabel may have grown.
            string adjustedLabel = this.getAdjustText(button.BaseItem.Label, 2);
            button.BaseCanvas.MinHeight = this.sizeSet.Height;
            if (!button.IsEnabled)
            {
                button.EnableCanvas.MinHeight = this.sizeSet.Height;
            }
            button.MinHeight = button.BaseCanvas.MinHeight;
            button.LabelTextBlock.Inlines.Clear();
            this.setInlineWithUnderLine(adjustedLabel, button.LabelTextBlock.Inlines);
        }

        /// <summary>
        /// アクティブになったアイテムを管理する
        /// </summary>
        public RingMenuButton ActiveButton
        {
            set
            {//値を設定
                // Z-order is swapped before activeButton is overwritten, because setZIndex needs
                // the outgoing button. The setter dereferences value, so it must not be null.
                this.setZIndex(value, this.activeButton);
                // The same button being set again is not expanded a second time, so its height
                // does not grow twice.
                if (value.IsAbbreviated&&this.activeButton!=value)
                {
                    //略しているアイテムがアクティブになったら略さないで表示
                    this.showAllItemLabel(value);
                }
                // The outgoing button gets the normal background and, if it was shortened, its
                // abbreviated label back.
                if (this.activeButton != value && this.activeButton != null)
                {   //アクティブなアイテムを前のアクティブなアイテムと入れ替える
                    this.activeButton.Background = this.ringMenuBase.BackgroundColor;
                    if (this.activeButton.IsAbbreviated)
                    {
                        this.returnNormalView(this.activeButton);
                    }
                }
                value.Background = this.ringMenuBase.ActiveBackGroundColor;
                this.activeButton = value;//現在のアクティブなコントロールを記憶しておく
                RingMenuItem item = this.activeButton.BaseItem;
                this.setDescription(item);
                //ここからは新しいアクティブポインタを発行する作業です

                SelectionRingMenuChangedEventArgs e = new SelectionRingMenuChangedEventArgs();
                e.newItem = item;
                this.ringMenuBase.invokeHandler(e);
            }
            get
            {//値の取得
                return this.activeButton;
            }
        }
        /// <summary>
        /// タイトルを折り返し付きに変換する
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <returns></returns>
        private string getActiveTitle(string title)
        {
            // Inserts a line break whenever the weighted width exceeds 37, where characters taking
            // three UTF-8 bytes count 2 and others 1. E.g. for a title made only of such
            // characters the 19th one reaches 38, so the break goes before it and the first line
            // keeps 18.
            string strBuff = title;
            int intSum = 0;
            for (int i = 0; i < strBuff.Length; i++)
            {
                string c = strBuff[i].ToString();
                byte[] b = Encoding.UTF8.GetBytes(c);
                if (b.Length == 3) //全角の場合
                {
                    intSum += 2;
                }
                else           //半角の場合
                {
                    intSum++;
                }
                if (intSum > 37)
                {
                    strBuff = strBuff.Insert(i, "\r\n");
                    // The inserted line break shifts the character that overflowed two places
                    // right; the loop still visits the line-feed and then that character again, so
                    // the count restarts at -2 before they are counted.
                    intSum = -2;
                }
            }
            return strBuff;
        }


        /// <summary>
        /// Directory of the loaded XML file, kept on ringMenuBase.RelatedSourceLocation;
        /// getIconCanvas joins relative icon paths to it.
        /// </summary>
        public string XmlFileLocation
        {
            set
            {
                this.ringMenuBase.RelatedSourceLocation = value;
            }
            get { return this.ringMenuBase.RelatedSourceLocation; }
        }

        /// <summary>
        /// Lets other code in the assembly show or hide the central description panel, the same
        /// switch a right click on a button toggles.
        /// </summary>
        internal Visibility descriptionCanvasVisibility
        {
            set { this.descriptionCanvas.Visibility = value; }
            get { return this.descriptionCanvas.Visibility; }
        }

        /// <summary>
        /// True while a rotation, entrance or fade Storyboard started here is running.
        /// </summary>
        public bool IsAnimating
        {
            get { return isAnimating; }
        }

        /// <summary>
        /// RingMenuWindow のコンストラクタです。
        /// </summary>
        public RingMenuWindow()
        {
            // descriptionCanvas is created in code and placed on MovingCanvas, so dragging
            // MovingCanvas moves the description panel with it.
            this.InitializeComponent();
            this.descriptionCanvas = new DescriptionCanvas();
            this.MovingCanvas.Children.Add(this.descriptionCanvas);
            // A transparent background with AllowsTransparency lets only the ring and the panel be
            // drawn over the desktop.
            this.AllowsTransparency = true;
            this.Background = Brushes.Transparent;
            this.Topmost = true;
            // The window starts hidden and parked off-screen at -500, -500 until showMenus
            // positions, sizes and shows it.
            this.Visibility = Visibility.Hidden;
            this.descriptionCanvas.MouseDown += new MouseButtonEventHandler(descriptionCanvas_MouseDown);
            this.descriptionCanvas.MouseEnter += new MouseEventHandler(descriptionCanvas_MouseEnter);
            this.descriptionCanvas.MouseLeave += new MouseEventHandler(descriptionCanvas_MouseLeave);
            this.descriptionCanvas.MouseUp += new MouseButtonEventHandler(descriptionCanvas_MouseUp);


            this.MovingCanvas.MouseMove += new MouseEventHandler(MovingCanvas_MouseMove);
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Top = -500;
            this.Left = -500;
        }

        /// <summary>
        /// 自身のウインドウの大きさと位置を画面にあわせます
        /// </summary>
        private void setWidthAndHeight()
        {
            // Moves and sizes the window to the rectangle covering all screens, one pixel smaller
            // in each dimension.
            System.Drawing.Rectangle screenRectangle = this.getScreenRectangle();
            this.Top = screenRectangle.Y;
            this.Left = screenRectangle.X;
            this.Width = screenRectangle.Width - 1;
            this.Height = screenRectangle.Height - 1;
        }

        /// <summary>
        /// 使っているスクリーン全体を覆う長方形を、スクリーンの大きさを取得することで求める
        /// </summary>
        /// <returns>覆う長方形</returns>
        private System.Drawing.Rectangle getScreenRectangle()
        {
            // Bounding box of all screens in virtual-screen pixels. The accumulators start at 0,
            // so the box always contains the point (0,0): a 1920×1080 screen at (0,0) plus a
            // 1280×1024 screen at (-1280,0) give (-1280, 0, 3200, 1080).
            int minX = 0;
            int minY = 0;
            int maxX = 0;
            int maxY = 0;
            int minXBuff = 0;
            int minYBuff = 0;
            int maxXBuff = 0;
            int maxYBuff = 0;
            System.Drawing.Rectangle resultBuff;
            foreach (System.Windows.Forms.Screen item in System.Windows.Forms.Screen.AllScreens)
            {
                minX = item.Bounds.X;
                minY = item.Bounds.Y;
                maxX = item.Bounds.X + item.Bounds.Width;
                maxY = item.Bounds.Y + item.Bounds.Height;
                if (minX < minXBuff)
                {
                    minXBuff = minX;
                }
                if (minY < minYBuff)
                {
                    minYBuff = minY;
                }
                if (maxX > maxXBuff)
                {
                    maxXBuff = maxX;
                }
                if (maxY > maxYBuff)
                {
                    maxYBuff = maxY;
                }
            }
            resultBuff = new System.Drawing.Rectangle(minXBuff, minYBuff, maxXBuff - minXBuff, maxYBuff - minYBuff);
            return resultBuff;
        }
        /// <summary>
        /// キーボード/マウスの動作をフックするために使うコントロール
        /// Windowに負担をかけないように応答用にコントロールを一つ追加します
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MovingCanvas_MouseMove(object sender, MouseEventArgs e)
        {

        }



        /// <summary>
        /// AbsolutePointのパラメータによって前上後下左右に配置されたコントロールのうち
        /// 指定したコントロールを選択する
        /// </summary>
        /// <param name="absolutePoint">前上後下左右を表示するための限定子</param>
        private void activateAbsolutePoint(AbsolutePoint absolutePoint)
        {
            // 360 / Count is integer division, so with 7 buttons the step is 51 rather than 51.43;
            // checkAngleItem divides the same way.
            double anglePerItem = 360 / this.ShowedItems.Count;
            // The remainder keeps the sign of currentAngle, so the step count below is negative
            // after rotations in the negative direction. E.g. with 4 buttons, currentAngle 180
            // gives 2 steps and currentAngle -90 gives -1.
            double maxItemLocationAngle = this.currentAngle % 360;
            int maxItemLocationAngleIndex = (int)(maxItemLocationAngle / anglePerItem);
            if (absolutePoint == AbsolutePoint.Top)
            {
                // The top slot starts with button 0, so after the ring has turned k steps the
                // button there is -k, which activateTargetIndex wraps: 4 buttons and 2 steps
                // select ShowedItems[2].
                int targetIndex = -maxItemLocationAngleIndex;
                this.activateTargetIndex(targetIndex);

            }
            else if (absolutePoint == AbsolutePoint.Bottom)
            {//下は一番左と一番右で同じなので自分で好きな方を選ぶ
                // The button whose starting slot lies nearest 180 degrees from button 0 is found,
                // then shifted back by the turned steps as in the top case.
                int targetIndex = this.checkAngleItem(180);
                targetIndex = targetIndex - maxItemLocationAngleIndex;
                this.activateTargetIndex(targetIndex);

            }
            else if (absolutePoint == AbsolutePoint.Left)
            {
                int targetIndex = this.checkAngleItem(270);
                targetIndex = targetIndex - maxItemLocationAngleIndex;
                this.activateTargetIndex(targetIndex);
            }
            else if (absolutePoint == AbsolutePoint.Right)
            {
                int targetIndex = this.checkAngleItem(90);
                targetIndex = targetIndex - maxItemLocationAngleIndex;
                this.activateTargetIndex(targetIndex);
            }

        }
        /// <summary>
        /// 指定したアイテムを選択する
        /// </summary>
        /// <param name="index">指定したアイテムのインデックス</param>
        private void activateTargetIndex(int index)
        {
            // Wraps an index by one period either way: -1 with 5 buttons selects ShowedItems[4],
            // and 6 selects ShowedItems[1]. Values below -Count or from 2 × Count upward fall
            // outside the list.
            if (index < 0)
            {
                this.ActiveButton = this.ShowedItems[this.ShowedItems.Count + index];
            }
            else if (index >= this.ShowedItems.Count)
            {
                index -= this.ShowedItems.Count;
                this.ActiveButton = this.ShowedItems[index];
            }
            else
            {
                this.ActiveButton = this.ShowedItems[index];
            }
        }
        /// <summary>
        /// ある角度にあるアイテムのインデックスを取得する
        /// </summary>
        /// <param name="angle">角度</param>
        /// <returns>アイテムのインデックス</returns>
        private int checkAngleItem(double angle)
        {
            // Steps along the slots one item angle at a time until reaching the requested angle,
            // then returns whichever of the last two slots lies nearer.
            double anglePerItem = 360 / this.ShowedItems.Count;

            double angleBuff = 0;
            int resultIndex = 0;
            while (angleBuff < angle)
            {
                resultIndex++;
                angleBuff = angleBuff + anglePerItem;
            }
            // E.g. 5 buttons (72 degrees each) and angle 90: the loop stops at 144 with index 2;
            // gap is -54 and gap2 is 18, so the nearer slot, index 1 at 72, is returned. On a tie
            // the lower index wins, and angle 0 gives index 0.
            double gap = angle - angleBuff;
            double gap2 = ((angle - angleBuff) + anglePerItem);
            if (Math.Abs(gap2) > Math.Abs(gap))//もう一つのものとの差が大きくなったら最後に小さくなったやつを採用する
            {
                return resultIndex;
            }
            return resultIndex - 1;
        }

        //----------------------
        //イベント関連
        //----------------------
        /// <summary>
        /// キーフックのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void keyboardHook_KeyboardHooked(object sender, KeyboardHookedEventArgs e)
        {
            // With Shift held, the arrow keys jump to the button at the screen side they point to;
            // the check runs for key-down and key-up events alike.
            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Left)
                {
                    e.Cancel = true;
                    this.activateAbsolutePoint(AbsolutePoint.Left);
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Up)
                {
                    e.Cancel = true;
                    this.activateAbsolutePoint(AbsolutePoint.Top);
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Right)
                {
                    e.Cancel = true;
                    this.activateAbsolutePoint(AbsolutePoint.Right);
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    e.Cancel = true;
                    this.activateAbsolutePoint(AbsolutePoint.Bottom);
                }
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                e.Cancel = true;
                if (e.UpDown == KeyboardUpDown.Down)
                {
                    this.rotateLeft();

                }
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Right || e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                e.Cancel = true;

                if (e.UpDown == KeyboardUpDown.Down)
                {
                    this.rotateRight();
                }
            }

            // Return and Backspace act on key-up, while their key-down is cancelled as well;
            // Return runs the active button and Backspace returns to the parent ring.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                e.Cancel = true;
                if (e.UpDown == KeyboardUpDown.Up)
                {
                    doButtonAction(this.ActiveButton);
                }
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Back)
            {
                e.Cancel = true;
                if (e.UpDown == KeyboardUpDown.Up)
                {
                    this.showParentMenu();
                }
            }
            // Every key-down is recorded, may trigger an item shortcut, and is cancelled if it is
            // a Windows, Apps, Tab or letter key.
            if (e.UpDown == KeyboardUpDown.Down)
            {

                if (!this.pressedKeyList.Contains(e.KeyCode))
                {
                    this.pressedKeyList.Add(e.KeyCode);
                }
                if (ringMenuBase.IsKeyboardShortcutEnabled)
                {
                    this.checkShortcutKeys(e.KeyCode);
                }
                if (this.checkIsCanceledKeyCode(e.KeyCode))
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                // A key-up is cancelled only for a key recorded on its key-down, and the key is
                // then forgotten.
                if (this.pressedKeyList.Contains(e.KeyCode))
                {
                    if (this.checkIsCanceledKeyCode(e.KeyCode))
                    {
                        e.Cancel = true;
                    }
                    this.pressedKeyList.Remove(e.KeyCode);
                }
            }

        }
        /// <summary>
        /// フックしたキーコードがフックを停止する対象か判断する
        /// </summary>
        /// <param name="key">フックしたキーコード</param>
        /// <returns>停止対象かどうか</returns>
        private bool checkIsCanceledKeyCode(System.Windows.Forms.Keys key)
        {
            // The Windows keys, the Apps key and Tab are held back whenever the hook reports them.
            if (key == System.Windows.Forms.Keys.RWin || key == System.Windows.Forms.Keys.LWin || key == System.Windows.Forms.Keys.Apps || key == System.Windows.Forms.Keys.Tab)
            {
                return true;//フックする
            }
            // Keys enum names of one character are those of the letter keys A to Z; digit keys are
            // named D0 to D9, so they pass through.
            if (key.ToString().Length == 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ショートカットキーを確認する
        /// </summary>
        /// <param name="key">フックした押されたキー</param>
        private void checkShortcutKeys(System.Windows.Forms.Keys key)
        {
            // The WinForms key name is converted to a WPF Key by name; a name the converter does
            // not accept throws and the empty catch drops the key. That catch also swallows
            // anything thrown by the action or ActiveButton below.
            System.Windows.Input.KeyConverter converter = new System.Windows.Input.KeyConverter();
            try
            {
                Key targetKey = (Key)converter.ConvertFrom(key.ToString());
                // Counts consecutive presses of the same key; any other key restarts the count at
                // 1.
                if (this.previousKey == targetKey)
                {
                    this.keyCount++;
                }
                else
                {
                    this.keyCount = 1;
                    this.previousKey = targetKey;
                }
                List<RingMenuButton> keyCollideList = new List<RingMenuButton>();
                foreach (RingMenuButton item in this.showedItems)
                {
                    if (item.BaseItem.ShortcutKey == targetKey)
                    {
                        keyCollideList.Add(item);
                    }
                }
                if (keyCollideList.Count != 0)
                {
                    // A single match runs the item at once, or only selects it when Shift is held.
                    if (keyCollideList.Count == 1)
                    {
                        if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != System.Windows.Forms.Keys.Shift)
                        {
                            this.doButtonAction(keyCollideList[0]);
                        }
                        else
                        {
                            this.ActiveButton = keyCollideList[0];
                        }
                    }
                    else
                    {
                        // Several matches cycle. E.g. three buttons share A and the first is
                        // active: a first press gives count 1, which is the active one, so count
                        // moves to 2 and the second is selected; the next press gives 3 and
                        // selects the third; the next gives 4, wraps to 1 and selects the first.
                        if (this.keyCount > keyCollideList.Count)
                        {
                            this.keyCount = 1;
                        }
                        if (this.ActiveButton == keyCollideList[this.keyCount - 1])
                        {
                            this.keyCount++;
                            if (this.keyCount > keyCollideList.Count)
                            {
                                this.keyCount = 1;
                            }
                        }
                        this.ActiveButton = keyCollideList[this.keyCount - 1];
                    }
                }
            }
            catch { return; }
        }
        /// <summary>
        /// マウスフックのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mouseHook_MouseHooked(object sender, MouseHookedEventArgs e)
        {

            // Each hooked event whose point differs from ringMenuBase.Location moves the panel
            // while a drag is active: Location (500, 400) and a hook point of (510, 395) shift
            // MovingCanvas 10 right and 5 up, then Location becomes the new point.
            if (e.Point != new System.Drawing.Point((int)this.ringMenuBase.Location.X, (int)this.ringMenuBase.Location.Y))
            {
                if (this.isMouseDownLeft)
                {
                    this.isMovedWindow = true;
                    Canvas.SetTop(this.MovingCanvas, Canvas.GetTop(this.MovingCanvas) + e.Point.Y - this.ringMenuBase.Location.Y);
                    Canvas.SetLeft(this.MovingCanvas, Canvas.GetLeft(this.MovingCanvas) + e.Point.X - this.ringMenuBase.Location.X);
                    this.ringMenuBase.Location = new System.Windows.Point(e.Point.X, e.Point.Y);
                }
            }
            // Middle and right button presses are cancelled; their releases carry the actions.
            if (e.Message == MouseMessage.MDown)
            {
                e.Cancel = true;
                return;
            }
            if (e.Message == MouseMessage.RDown)
            {
                e.Cancel = true;
                return;
            }
            // A middle click runs the active button wherever the pointer is.
            if (e.Message == MouseMessage.MUp)
            {
                this.doButtonAction(this.ActiveButton);
                e.Cancel = true;
                return;
            }
            // Over an element of this window the right release is left uncancelled so the WPF
            // handlers, button_MouseUp and descriptionCanvas_MouseUp, deal with it; elsewhere it
            // goes up one level.
            if (e.Message == MouseMessage.RUp)
            {
                if (this.IsEnteringObject)
                {
                    return;
                }
                this.showParentMenu();
                e.Cancel = true;
                return;
            }
            // A left release over an element of this window only ends a drag and leaves the click
            // to that element; anywhere else it closes the menu.
            if (e.Message == MouseMessage.LUp)
            {
                if (IsEnteringObject)
                {
                    this.isMouseDownLeft = false;
                    return;
                }
                this.closeTranHwnd();
                return;
            }
            // Wheel input is cancelled; turning backward calls rotateLeft, any other direction
            // rotateRight.
            if (e.Message == MouseMessage.Wheel)
            {
                e.Cancel = true;
                if (e.WheelData.Direction == WheelDirection.Backward)//下に回したとき
                {
                    this.rotateLeft();
                    return;
                }
                this.rotateRight();
            }
        }
/// <summary>
/// メニュー項目を右側に回転する
/// </summary>
        private void rotateLeft()

        {//反時計回り
            // With rotating animation on, each step turns the ring by one item angle and the
            // active button moves only when the Storyboard completes; nothing happens while the
            // entrance effect runs.
            if (this.ringMenuBase.HasRotatingAnimation)
            {
                if (this.isShowing == false)
                {
                    // A new Storyboard and fresh counters are started only when no rotation is
                    // running; otherwise the step joins the running burst.
                    if (!this.isAnimating)
                    {
                        this.storyBoard = new Storyboard();
                        this.countRotate = 0;
                        this.currentRotateCheckAngle = 0;

                    }
                    // While a burst runs, a step is accepted only in the same direction and only
                    // while the burst is under 90 degrees: with 45-degree steps two presses are
                    // taken and a third is ignored until completion.
                    if (this.isForwarding == false && this.currentRotateCheckAngle < 90 || this.isAnimating == false)
                    {
                        this.isForwarding = false;
                        // The highlight is removed at once; the new active button gets it when
                        // storyBoard_Completed catches up.
                        this.activeButton.Background = this.ringMenuBase.BackgroundColor;
                        double angle = this.showingAreaAngle / this.showedItems.Count;

                        this.currentRotateCheckAngle += angle;
                        this.countRotate++;
                        this.currentAngle += angle;

                        this.setAnimationToItems(this.currentAngle);
                    }
                }


            }
            else
            {
                // Without animation the selection moves immediately by one button.
                this.isForwarding = false;
                this.activateNeighborButton();
            }
        }
        /// <summary>
        /// メニュー項目を左側に回転する
        /// </summary>
        private void rotateRight()
        {//時計回り
            if (this.ringMenuBase.HasRotatingAnimation)
            {
                if (this.isShowing == false)
                {
                    if (this.isAnimating == false)
                    {
                        this.storyBoard = new Storyboard();
                        this.countRotate = 0;
                        this.currentRotateCheckAngle = 0;
                    }
                    // Mirror of rotateLeft with negative steps and a limit of -90.
                    if (this.isForwarding == true && this.currentRotateCheckAngle > -90 || this.isAnimating == false)
                    {
                        this.isForwarding = true;
                        this.activeButton.Background = this.ringMenuBase.BackgroundColor;
                        double angle = this.showingAreaAngle / this.showedItems.Count;
                        angle = -1 * angle;
                        this.currentRotateCheckAngle += angle;
                        this.countRotate++;
                        this.currentAngle += angle;
                        this.setAnimationToItems(this.currentAngle);
                    }
                }
            }
            else
            {
                this.isForwarding = true;
                this.activateNeighborButton();
            }
        }

        /// <summary>
        /// Folds one turn: 450 becomes 90 and -450 becomes -90, while 360 and -360 stay as they
        /// are; values beyond two turns are folded only once.
        /// </summary>
        private double checkAngleOver(double angle)
        {
            if (angle > 360)
            {
                angle -= 360;
            }
            if (angle < -360)
            {
                angle += 360;
            }
            return angle;
        }
        /// <summary>
        /// 親メニューを表示する
        /// </summary>
        private void showParentMenu()
        {
            // A collection with a ParentItem is a sub-ring; the parent's own parent decides
            // whether to go back to the root items or to the grandparent's items.
            if (this.currentRingMenuItemCollection.ParentItem != null)
            {
                if (this.currentRingMenuItemCollection.ParentItem.ParentMenuItem == null)
                {
                    this.currentRingMenuItemCollection = this.ringMenuBase.Items;
                }
                else
                {
                    this.currentRingMenuItemCollection = this.currentRingMenuItemCollection.ParentItem.ParentMenuItem.Items;
                }

                // The item angle comes from visible items only, and placement restarts at -90, the
                // top.
                int numMenu = this.getVisibleItemCount(this.currentRingMenuItemCollection);
                double anglePerItem = (double)360 / numMenu;
                double currentItemLocationAngle = -90;
                // Both rotating canvases are recentred on mousePoint and reset to 0; the casts
                // rely on the RotateTransforms that createNewTransforms assigned.
                RotateTransform rootCanvRotate = (RotateTransform)this.rootCanvas.RenderTransform;
                rootCanvRotate.CenterX = this.mousePoint.X;
                rootCanvRotate.CenterY = this.mousePoint.Y;
                rootCanvRotate.Angle = 0;
                this.itemRotateTransForm.Angle = 0;
                RotateTransform rotate = (RotateTransform)this.showingCanvas.RenderTransform;
                rotate.CenterX = this.mousePoint.X;
                rotate.CenterY = this.mousePoint.Y;
                rotate.Angle = 0;
                this.itemShowingRotateTransForm.Angle = 0;
                this.currentAngle = 0;
                // Assigning Angle does not show while a finished Storyboard still holds the
                // property, so all four named transforms are also animated to 0.
                this.setCanvasIndicateAngle(0);

                // Lays out the parent's items, then drops the breadcrumb that the descent added.
                this.addRingMenuItems(this.currentRingMenuItemCollection, anglePerItem, currentItemLocationAngle);
                this.removeCurrentNavigationText();
                return;
            }
            else
            {
                // At the root, the menu closes and the RingMenu's root handler is called.
                this.closeTranHwnd();
                this.ringMenuBase.callRootRingMenu();
            }
        }
        /// <summary>
        /// 現在表示しているコントロールを消す
        /// </summary>
        private void removeCurrentNavigationText()
        {
            // Removes the last breadcrumb; each descent through doButtonAction adds one through
            // addNavigationPanel.
            this.navigationPanel.Children.RemoveAt(this.navigationPanel.Children.Count - 1);
        }

        internal void closeTranHwnd()
        {
            // Focus goes back to the saved window only when this window is both active and the
            // foreground window, so a foreground change made meanwhile is left alone.
            if (this.IsActive)
            {
                int winActiveHandle = Win32Helper.GetForegroundWindow();
                WindowInteropHelper helper = new WindowInteropHelper(this);
                if (winActiveHandle == helper.Handle.ToInt32())
                {
                    Win32Helper.SetForegroundWindow(this.workingWindowHandle);
                }
            }
            this.clearRingMenuWindow();
        }
        /// <summary>
        /// リングメニューを隠します。
        /// </summary>
        internal void clearRingMenuWindow()
        {
            // The closing event is raised before anything is torn down, and the closed event after
            // everything is reset.
            this.ringMenuBase.invokeHandlerClosingRingMenu(new EventArgs());
            // Unsubscribing with a new delegate instance works because delegates compare equal by
            // target and method.
            if (this.mouseHook != null)
            {
                this.mouseHook.MouseHooked -= new MouseHookedEventHandler(mouseHook_MouseHooked);
                this.mouseHook.Dispose();
            }
            if (this.keyboardHook != null)
            {
                this.keyboardHook.KeyboardHooked -= new KeyboardHookedEventHandler(keyboardHook_KeyboardHooked);
                this.keyboardHook.Dispose();
            }
            // Canvases, buttons and animation state are emptied; isOpen false lets the next
            // showMenus call open again, and IsPropertiesChanged false marks the current
            // properties as seen.
            this.rootCanvas.Children.Clear();
            this.showingCanvas.Children.Clear();
            this.isAnimating = false;
            this.ringMenuBase.isOpen = false;
            this.descriptionCanvas.Children.Clear();
            this.storyBoard = null;
            this.activeButton = null;
            this.showedItems.Clear();
            this.ringMenuBase.IsPropertiesChanged = false;
            // If the pointer touched any part of the menu, the window is hidden after a one-second
            // wait on a worker thread, see worker_DoWork.
            if (this.IsEnteringEverObject)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.RunWorkerAsync();
            }
            this.ringMenuBase.invokeHandlerClosedRingMenu(new EventArgs());
        }
        /// <summary>
        /// アイテムに対してボタンを押す動作をさせる
        /// </summary>
        /// <param name="button"></param>
        private void doButtonAction(RingMenuButton button)
        {
            // Disabled items do nothing.
            if (button.BaseItem.IsEnable == false)
            {
                return;
            }
            int j = 0;
            while (button != this.showedItems[j])
            {
                j++;
            }
            // The preview event fires for any enabled item, before it is known whether it runs an
            // action or opens a sub-ring.
            this.ringMenuBase.invokeHandlerPreviewRingMenu(new EventArgs());
            RingMenuItem buttonValBuffer = button.BaseItem;
            // An item with ButtonAction handlers is a command: the menu is cleared first, a
            // checkable item flips its check state, then the action is raised.
            if (button.BaseItem.GetEventDelegates("ButtonAction") != null)
            {
                this.clearRingMenuWindow();
                if (button.BaseItem.IsCheckable)
                {
                    button.BaseItem.changeCheckState();
                }
                button.BaseItem.invokeHandlerActionRingMenu(new RoutedEventArgs());
                return;
            }
            // An item with neither handlers nor children does nothing further; otherwise its
            // children become the new ring, with a breadcrumb added, the angle reset and the items
            // laid out from the top.
            if (buttonValBuffer.Items.Count == 0) { return; }
            this.currentRingMenuItemCollection = buttonValBuffer.Items;
            int numMenu = this.getVisibleItemCount(this.currentRingMenuItemCollection);
            double anglePerVisibleItem = (double)360 / numMenu;
            double currentItemLocationAngle = -90;
            this.currentAngle = 0;
            this.setCanvasIndicateAngle(0);//表示の時の親メニューにぶら下がっているポインタを戻す
            this.addNavigationPanel();
            this.addRingMenuItems(this.currentRingMenuItemCollection, anglePerVisibleItem, currentItemLocationAngle);
        }
        /// <summary>
        /// ナビゲーションパネルに項目を追加する。
        /// </summary>
        private void addNavigationPanel()
        {
            // Breadcrumb text is the parent item's label followed by " > ", with any & marker
            // turned into an underline.
            string label = this.currentRingMenuItemCollection.ParentItem.Label;
            TextBlock navigation = new TextBlock();
            navigation.FontSize = this.sizeSet.FontSize;
            navigation.Foreground = this.ringMenuBase.ForeColor;
            this.setInlineWithUnderLine(label + " > ", navigation.Inlines);
            navigation.FontFamily = this.ringMenuBase.FontFamily;
            this.navigationPanel.Children.Add(navigation);
        }
        /// <summary>
        /// アイテムの配置をアニメーションで変更する。
        /// </summary>
        /// <param name="angle"></param>
        private void setAnimationToItems(double angle)
        {
            // Builds one rotation step: rootCanvas turns to the absolute angle while the shared
            // item transform turns to its negative, so every button stays upright. Both animations
            // last RotatingRate seconds.
            DoubleAnimation daRotate = new DoubleAnimation();//rootCanvasを滑らかに回転させるDoubleAnimation
            daRotate.To = angle;
            daRotate.Duration = new Duration(TimeSpan.FromSeconds(this.ringMenuBase.RotatingRate));
            DoubleAnimation daOppositeAngleToItemRenderTransform = new DoubleAnimation();//それぞれのitemのcanvasを逆回転させて常に上を示すようにするDoubleAnimation
            daOppositeAngleToItemRenderTransform.To = -1 * angle;
            daOppositeAngleToItemRenderTransform.Duration = new Duration(TimeSpan.FromSeconds(this.ringMenuBase.RotatingRate));
            Storyboard.SetTargetName(daRotate, "rotateTransForm");
            Storyboard.SetTargetProperty(daRotate, new PropertyPath(RotateTransform.AngleProperty));
            Storyboard.SetTargetName(daOppositeAngleToItemRenderTransform, "itemRotateTransForm");
            Storyboard.SetTargetProperty(daOppositeAngleToItemRenderTransform, new PropertyPath(RotateTransform.AngleProperty));
            // Steps taken during a running burst are added to the same Storyboard, which is begun
            // again with the new target.
            this.storyBoard.Children.Add(daRotate);
            this.storyBoard.Children.Add(daOppositeAngleToItemRenderTransform);
            // Completed is subscribed only on the first step, since each burst has a new
            // Storyboard object; later steps of the burst reuse that subscription.
            if (!this.isAnimating)
            {
                this.storyBoard.Completed += new EventHandler(storyBoard_Completed);
            }
            this.isAnimating = true;
            this.BeginStoryboard(this.storyBoard);
        }
        /// <summary>
        /// 分割した回転のアニメーションが終わったときのイベントハンドラ。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void storyBoard_Completed(object sender, EventArgs e)
        {
            // Applies the queued steps: two quick presses during one burst give countRotate 2, so
            // the active button moves two places. If clearRingMenuWindow has already reset
            // isAnimating, nothing moves.
            if (this.isAnimating)
            {
                for (int i = 0; i < this.countRotate; i++)
                {
                    this.activateNeighborButton();
                }
            }
            this.isAnimating = false;
        }
        /// <summary>
        /// アクティブなアイテムの次or前のアイテムをアクティブにする。
        /// </summary>
        private void activateNeighborButton()
        {
            if (this.isForwarding)
            {
                //forwerd==trueなら時計回り進行
                this.activateNextButton(this.ActiveButton);
            }
            else
            {
                this.activatePreviousButton(this.ActiveButton);
            }
        }
        /// <summary>
        /// アニメーションが終了したときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void doubleAnimation_Completed(object sender, EventArgs e)
        {
            this.isAnimating = false;
        }
        /// <summary>
        /// アクティブなアイテムの次のアイテムをアクティブにする。
        /// </summary>
        /// <param name="currentButton"></param>
        private void activateNextButton(Button currentButton)
        {
            // Finds currentButton by reference in showedItems and activates the one after it,
            // wrapping from the last to index 0.
            int count = 0;
            while (this.showedItems[count] != currentButton)
            {
                count++;
            }
            if (count == this.showedItems.Count - 1)
            {
                this.ActiveButton = this.showedItems[0];
            }
            else
            {
                this.ActiveButton = this.showedItems[count + 1];
            }
        }
        /// <summary>
        /// アクティブなアイテムの前のアイテムをアクティブにする。
        /// </summary>
        /// <param name="currentButton"></param>
        private void activatePreviousButton(Button currentButton)
        {
            // Matches by BaseItem rather than by button, and wraps from index 0 to the last
            // button.
            int count = 0;
            while (this.showedItems[count].BaseItem != ((RingMenuButton)currentButton).BaseItem)
            {
                count++;
            }
            if (count == 0)
            {
                this.ActiveButton = this.showedItems[this.showedItems.Count - 1];
            }
            else
            {
                this.ActiveButton = this.showedItems[count - 1];
            }
        }
        /// <summary>
        /// XMLデータを読み込む。
        /// </summary>
        /// <param name="dataSource"></param>
        public void loadXml(string dataSource)
        {
            try
            {
                // The file's directory becomes the base for relative icon paths.
                this.XmlFileLocation = System.IO.Path.GetDirectoryName(dataSource);
                XmlDocument doc = new XmlDocument();
                // With no resolver, the document loads without fetching external entities or DTDs.
                doc.XmlResolver = null;
                doc.Load(dataSource);
                // Any failure, such as a missing file, bad XML, a shortcut name KeyConverter
                // rejects or a method that cannot be bound, is swallowed; items added before the
                // failure stay in the menu.
                this.syncRingMenuList(doc);
            }
            catch
            {
            }
        }
        /// <summary>
        /// メニューアイテム のリストとXMLのデータを同期させる。
        /// </summary>
        /// <param name="xmlDocument"></param>
        private void syncRingMenuList(XmlDocument xmlDocument)
        {
            // The old items are removed first, so loading replaces the menu rather than appending
            // to it.
            this.ringMenuBase.Items.Clear();
            // The settings node is the document's root element, with or without an XML declaration.
            XmlNode rootNode = xmlDocument.DocumentElement;
            this.setRingMenuSettingFromXML(rootNode);
            this.resurgenceRingMenuList(rootNode, this.ringMenuBase.Items);
        }
        /// <summary>
        /// 設定をXMLデータから読み込む
        /// </summary>
        /// <param name="rootNode"></param>
        private void setRingMenuSettingFromXML(XmlNode rootNode)
        {
            // Each setting is optional, and an unparsable value leaves the current value
            // unchanged. Colours use ColorConverter syntax such as "#FF202020" or "Red".
            if (rootNode.Attributes["ActiveBackGroundColor"] != null)
            {
                try
                {
                    this.ringMenuBase.ActiveBackGroundColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString(rootNode.Attributes["ActiveBackGroundColor"].Value));
                }
                catch
                {
                }
            }
            if (rootNode.Attributes["BackgroundColor"] != null)
            {
                try
                {
                    this.ringMenuBase.BackgroundColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString(rootNode.Attributes["BackgroundColor"].Value));
                }
                catch
                {
                }
            }
            if (rootNode.Attributes["ForeColor"] != null)
            {
                try
                {
                    this.ringMenuBase.ForeColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString(rootNode.Attributes["ForeColor"].Value));
                }
                catch
                {
                }
            }
            // RotatingRate is the duration in seconds of one rotation step in setAnimationToItems.
            if (rootNode.Attributes["RotatingRate"] != null)
            {
                try
                {
                    // Decimals are read with the invariant culture's point, whatever the system's culture.
                    this.ringMenuBase.RotatingRate = double.Parse(rootNode.Attributes["RotatingRate"].Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }
            }
            // ShowingRate is the total entrance time in seconds that addRingMenuItems divides
            // among the items.
            if (rootNode.Attributes["ShowingRate"] != null)
            {
                try
                {
                    this.ringMenuBase.ShowingRate = double.Parse(rootNode.Attributes["ShowingRate"].Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch { }

            }
        }
        /// <summary>
        /// XMLデータからメニューアイテム リストを読み込む。
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="parentItem"></param>
        private void resurgenceRingMenuList(XmlNode parentNode, RingMenuItemCollection parentItem)
        {
            // Every element child becomes an item whatever its tag name, and its own element
            // children become its sub-items. E.g. a File element holding an Open element gives a
            // File item whose Items contain Open.
            foreach (XmlNode childNode in parentNode.ChildNodes)
            {
                // Comments and other non-element nodes carry no item.
                if (childNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                RingMenuItem item = new RingMenuItem();
                // Paired attributes are alternatives: IconPath over icon, MethodName over link,
                // isenable over enable.
                if (childNode.Attributes["IconPath"] != null)
                {
                    item.IconPath = childNode.Attributes["IconPath"].Value;
                }
                else if (childNode.Attributes["icon"] != null)
                {
                    item.IconPath = childNode.Attributes["icon"].Value;
                }
                if (childNode.Attributes["label"] != null)
                {
                    item.Label = childNode.Attributes["label"].Value;
                }
                if (childNode.Attributes["MethodName"] != null)
                {
                    item.MethodName = childNode.Attributes["MethodName"].Value;
                }
                else if (childNode.Attributes["link"] != null)
                {
                    item.MethodName = childNode.Attributes["link"].Value;
                }
                if (childNode.Attributes["description"] != null)
                {
                    item.Description = childNode.Attributes["description"].Value;
                }
                if (childNode.Attributes["value"] != null)
                {
                    item.Value = childNode.Attributes["value"].Value;
                }
                // An unknown key name makes ConvertFromString throw, which ends the whole load in
                // loadXml.
                if (childNode.Attributes["shortcutKey"] != null)
                {
                    System.Windows.Input.KeyConverter converter = new KeyConverter();
                    Key key = (Key)converter.ConvertFromString(childNode.Attributes["shortcutKey"].Value);
                    item.ShortcutKey = key;
                }
                // Boolean attributes are true only for "true" in any letter case; any other text
                // gives false.
                if (childNode.Attributes["isenable"] != null)
                {
                    item.IsEnable = childNode.Attributes["isenable"].Value.ToLower().Equals("true");
                }
                else if (childNode.Attributes["enable"] != null)
                {
                    item.IsEnable = childNode.Attributes["enable"].Value.ToLower().Equals("true");
                }
                if (childNode.Attributes["IsCheckable"] != null)
                {
                    item.IsCheckable = childNode.Attributes["IsCheckable"].Value.ToLower().Equals("true");
                }
                // Only "checked" and "indeterminate" are recognised, in any case; other values
                // leave the default state.
                if (childNode.Attributes["CheckState"] != null)
                {
                    string bufferString = childNode.Attributes["CheckState"].Value.ToLower();
                    if (bufferString == "checked")
                    {
                        item.CheckState = CheckState.Checked;
                    }
                    else if (bufferString == "indeterminate")
                    {
                        item.CheckState = CheckState.Indeterminate;
                    }
                }
                // With a source object set, Click, Enter and Leave name public methods on the type
                // named SourceObjectName taking (object, RoutedEventArgs) or (object,
                // MouseEventArgs), bound to that object. A name with no such method gives a null
                // MethodInfo, and CreateDelegate then throws.
                if (this.ringMenuBase.SourceObject != null)
                {
                    Assembly assembly = this.ringMenuBase.Assembly;
                    Type sourceType = assembly.GetType(this.ringMenuBase.SourceObjectName);
                    if (childNode.Attributes["Click"] != null)
                    {
                        string methodNameValue = childNode.Attributes["Click"].Value;
                        MethodInfo method = sourceType.GetMethod(methodNameValue, new Type[] { typeof(object), typeof(RoutedEventArgs) });
                        RoutedEventHandler methodDelegate = (RoutedEventHandler)Delegate.CreateDelegate(typeof(RoutedEventHandler), this.ringMenuBase.SourceObject, method);
                        item.Click += methodDelegate;
                    }
                    if (childNode.Attributes["Enter"] != null)
                    {
                        string methodNameValue = childNode.Attributes["Enter"].Value;
                        MethodInfo method = sourceType.GetMethod(methodNameValue, new Type[] { typeof(object), typeof(MouseEventArgs) });
                        MouseEventHandler methodDelegate = (MouseEventHandler)Delegate.CreateDelegate(typeof(MouseEventHandler), this.ringMenuBase.SourceObject, method);
                        item.Enter += methodDelegate;
                    }
                    if (childNode.Attributes["Leave"] != null)
                    {
                        string methodNameValue = childNode.Attributes["Leave"].Value;
                        MethodInfo method = sourceType.GetMethod(methodNameValue, new Type[] { typeof(object), typeof(MouseEventArgs) });
                        MouseEventHandler methodDelegate = (MouseEventHandler)Delegate.CreateDelegate(typeof(MouseEventHandler), this.ringMenuBase.SourceObject, method);
                        item.Leave += methodDelegate;
                    }
                }
                // The item is added before recursing, so its children go straight into its Items
                // collection.
                parentItem.Add(item);
                this.resurgenceRingMenuList(childNode, item.Items);
            }
        }

        //--------------
        //ここから先はリング型メニューの表示に関わります
        //--------------
        private void ringMenuWindow_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// RingMenu を設定します。
        /// RingMenu から呼び出されるため、パラメータ ringMenu には必ず値が入ります。
        /// </summary>
        /// <param name="ringMenu">対応する RingMenu オブジェクト</param> 
        internal void setRingMenuBase(RingMenu ringMenu)
        {
            // The size set is chosen here from the RingMenu's SizeType; showMenus picks it again
            // on every show, so a later SizeType change takes effect on the next show.
            this.ringMenuBase = ringMenu;
            this.sizeSet = GetSizeSetHelper.GetSizeSet(ringMenuBase.SizeType);

        }
        /// <summary>
        /// マウスの位置を取得します
        /// </summary>
        /// <returns>マウスの位置</returns>
        internal System.Windows.Point GetMousePoint()
        {
            // Cursor position in screen pixels, read through WinForms.
            System.Drawing.Point cursorPosition = System.Windows.Forms.Cursor.Position;
            return new System.Windows.Point(cursorPosition.X, cursorPosition.Y);
        }
        /// <summary>
        /// マウスの位置をチェックし、マウスが画面の右下にある場合画面内また外に移動
        /// </summary>
        internal void checkMousePoint()
        {
            // Only with HasAutoLocation: the centre is clamped so the ring, its buttons and 30
            // spare pixels fit on the screen under the pointer.
            if (this.ringMenuBase.HasAutoLocation)
            {
                System.Drawing.Point mPoint;
                mPoint = new System.Drawing.Point((int)this.mousePoint.X, (int)this.mousePoint.Y);
                System.Windows.Forms.Screen mScreen = System.Windows.Forms.Screen.FromPoint(mPoint);
                double mWidth = mScreen.Bounds.Width + mScreen.Bounds.X;
                double mHeight = mScreen.Bounds.Height + mScreen.Bounds.Y;
                // E.g. radius 150 and 80×80 buttons give a margin of 220: on a 1920×1080 screen at
                // (0,0), a centre at (1800, 50) moves to (1700, 220).
                double itemWidth = this.tempoRadius + this.sizeSet.Width / 2 + 30;//メニューを表示する時のポインタの位置からコントロールを配置する半径+コントロールの大きさ
                double itemHeight = this.tempoRadius + this.sizeSet.Height / 2 + 30;//メニューを表示する時のポインタの位置からコントロールを配置する半径+コントロールの大きさ
                //横について
                if (this.mousePoint.X < mScreen.Bounds.X + itemWidth)
                {
                    this.mousePoint.X = mScreen.Bounds.X + itemWidth;
                }
                else if (this.mousePoint.X > mWidth - itemWidth)
                {
                    this.mousePoint.X = mWidth - itemWidth;
                }
                //縦について
                if (this.mousePoint.Y < mScreen.Bounds.Y + itemHeight)
                {
                    this.mousePoint.Y = mScreen.Bounds.Y + itemHeight;
                }
                else if (this.mousePoint.Y > mHeight - itemHeight)
                {
                    this.mousePoint.Y = mHeight - itemHeight;
                }
            }
        }
        private void setSettings()
        {
        }
        /// <summary>
        /// Counts items with Visible set; showMenus, doButtonAction and showParentMenu divide 360
        /// by this count.
        /// </summary>
        private int getVisibleItemCount(RingMenuItemCollection items)
        {
            int resultInt = 0;
            foreach (RingMenuItem item in items)
            {
                if (item.Visible == true)
                {
                    resultInt += 1;
                }
            }
            return resultInt;
        }
        /// <summary>
        /// メニューを表示する
        /// </summary>
        internal void showMenus()
        {
            // Opens only when not already open, enabled and with at least one visible root item.
            if ((!this.ringMenuBase.IsOpen) && ringMenuBase.IsEnabled && this.getVisibleItemCount(ringMenuBase.Items) != 0)
            {//もしオープンじゃなかったら

                this.currentRingMenuItemCollection = this.ringMenuBase.Items;
                int numMenu = this.getVisibleItemCount(this.currentRingMenuItemCollection);
                Assembly assembly = this.ringMenuBase.Assembly;
                // The source type is looked up only when a name is set; setMethodToItem later
                // searches it for MethodName targets.
                if (this.ringMenuBase.SourceObjectName != null)
                {
                    this.baseType = assembly.GetType(this.ringMenuBase.SourceObjectName);
                }
                this.sizeSet = GetSizeSetHelper.GetSizeSet(this.ringMenuBase.SizeType);
                // The foreground window is saved before this window is shown and activated, so
                // closeTranHwnd can hand focus back.
                this.workingWindowHandle = Win32Helper.GetForegroundWindow();

                // The showing event fires before isOpen is set.
                this.ringMenuBase.invokeHandlerShowingRingMenu();
                this.ringMenuBase.isOpen = true;
                this.previousKey = Key.None;
                this.pressedKeyList.Clear();
                this.showingCanvas.Children.Clear();
                this.rootCanvas.Children.Clear();

                // The radius is needed before checkMousePoint, which clamps the centre with it.
                this.tempoRadius = this.sizeSet.DefaultRadius + numMenu * this.sizeSet.RadiusRate;
                // When checkMousePoint runs, it comes before everything laid out from mousePoint:
                // the panel in createDescription, the transform centres in createNewTransforms and
                // the button positions.
                if (this.ringMenuBase.IsInitializedRingMenuWindow)
                {
                    this.checkMousePoint();
                    this.setWidthAndHeight();
                }
                this.setHook();
                this.createDescription();
                this.createNewCanvases();
                this.createNewTransforms();
                // setTransformPoint must follow createNewTransforms, whose new item transforms it
                // centres.
                this.setTransformPoint();
                this.currentAngle = 0;
                // Each visible item gets 360 / count degrees, starting at -90 so the first button
                // sits straight above the centre; 4 items sit at -90, 0, 90 and 180.
                double anglePerVisibleItem = (double)360 / numMenu;
                double currentItemLocationAngle = -90;
                this.setCanvasIndicateAngle(0);//メニューを表示すると同時に親のアイテムの位置を常に上を指し示すようにします
                this.addRingMenuItems(this.currentRingMenuItemCollection, anglePerVisibleItem, currentItemLocationAngle);
                this.Opacity = 1;
                this.Top = 0;
                this.Left = 0;
                System.Drawing.Rectangle screenRectangle = this.getScreenRectangle();
                this.MinWidth = screenRectangle.Width - 1;
                this.MinHeight = screenRectangle.Height - 1;
                // A maximized or minimized window is asked to restore; the message is posted, so
                // it takes effect after this method returns.
                if (this.WindowState != System.Windows.WindowState.Normal)
                {
                    RestoreWMSysCommand();
                }
                this.Topmost = false;
                this.Topmost = true;
                this.Show();
                this.Topmost = true;
                this.BringIntoView();
                this.IsEnteringEverObject = false;//オブジェクトに当たり判定があると背面にあるオブジェクトが前面に来て表示が隠れるため、
                //一時的に当たり判定をなくすようにしています
                try
                {
                    // Any exception while making the window visible, activating it or raising the
                    // showed event is swallowed.
                    this.Visibility = Visibility.Visible;//フォーカスを当てて選択する
                    this.rootCanvas.BringIntoView();
                    this.Activate();
                    this.Focus();
                    this.ringMenuBase.invokeHandlerShowedRingMenu(new EventArgs());
                }
                catch { }
            }
        }

        /// <summary>
        /// キーボード/マウスのフックを始める
        /// </summary>
        private void setHook()
        {
            // Hooks from an earlier session are detached and disposed before new ones are
            // installed, so each event reaches the handlers once.
            if (this.mouseHook != null)
            {
                this.mouseHook.MouseHooked -= new MouseHookedEventHandler(mouseHook_MouseHooked);
                this.mouseHook.Dispose();
            }
            if (this.keyboardHook != null)
            {
                this.keyboardHook.KeyboardHooked -= new KeyboardHookedEventHandler(keyboardHook_KeyboardHooked);
                this.keyboardHook.Dispose();
            }

            this.mouseHook = new MouseHook();
            this.mouseHook.MouseHooked += new MouseHookedEventHandler(mouseHook_MouseHooked);
            this.keyboardHook = new KeyboardHook();
            this.keyboardHook.KeyboardHooked += new KeyboardHookedEventHandler(keyboardHook_KeyboardHooked);
        }
        /// <summary>
        /// Canvasを取り出す
        /// </summary>
        private void createNewCanvases()
        {
            this.rootCanvas.Children.Clear();
            // A 300×300 placeholder button; addRingMenuItems clears rootCanvas, so it does not
            // outlast the layout that follows.
            this.rootCanvas.Children.Add(new Button() { Height = 300, Width = 300 });
        }
        /// <summary>
        /// rotateTransFormsを生成する
        /// </summary>
        private void createNewTransforms()
        {
            // New rotate transforms are centred on mousePoint so the ring turns about its centre.
            // Each name is unregistered and registered again so the Storyboards, which find their
            // targets by name in this window, reach the new objects.
            this.rootCanvas.RenderTransform = new RotateTransform(0, this.mousePoint.X, this.mousePoint.Y);
            this.UnregisterName("rotateTransForm");
            this.RegisterName("rotateTransForm", this.rootCanvas.RenderTransform);
            // itemRotateTransForm is shared by every real button canvas, so one animation
            // counter-rotates all of them.
            this.itemRotateTransForm = new RotateTransform(0);
            this.UnregisterName("itemRotateTransForm");
            this.RegisterName("itemRotateTransForm", this.itemRotateTransForm);

            // The same is done for showingCanvas and for the transform shared by entrance
            // previews.
            this.showingCanvas.RenderTransform = new RotateTransform(0, this.mousePoint.X, this.mousePoint.Y);
            this.UnregisterName("rotateShowingTransForm");
            this.RegisterName("rotateShowingTransForm", this.showingCanvas.RenderTransform);
            this.itemShowingRotateTransForm = new RotateTransform(0);
            this.UnregisterName("itemShowingRotateTransForm");
            this.RegisterName("itemShowingRotateTransForm", this.itemShowingRotateTransForm);
        }
        /// <summary>
        /// Maximizeからもとに戻す
        /// </summary>
        public void RestoreWMSysCommand()
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // PostMessage queues the restore command to this window's handle rather than sending
            // it synchronously.
            Win32Helper.PostMessage(helper.Handle.ToInt32(), RingMenuWindow.WM_SYSCOMMAND, RingMenuWindow.SC_RESTORE, 0);
        }
        /// <summary>
        /// 回転の中心点をセットする
        /// </summary>
        private void setTransformPoint()
        {
            // Item transforms turn each button about its own centre, half its width and height
            // from its canvas origin.
            this.rotateShowingTransForm.CenterY = this.sizeSet.Height / 2;
            this.rotateShowingTransForm.CenterX = this.sizeSet.Width / 2;
            this.itemShowingRotateTransForm.CenterY = this.sizeSet.Height / 2;
            this.itemShowingRotateTransForm.CenterX = this.sizeSet.Width / 2;
            this.itemRotateTransForm.CenterY = this.sizeSet.Height / 2;
            this.itemRotateTransForm.CenterX = this.sizeSet.Width / 2;
        }
        /// <summary>
        /// 説明文章を生成する
        /// </summary>
        private void createDescription()
        {
            // Builds the centre panel: a background rectangle and a vertical stack of breadcrumb
            // row, title and content canvas, both centred on mousePoint.
            this.descriptionCanvas.Children.Clear();
            System.Windows.Shapes.Rectangle Rectangle = new System.Windows.Shapes.Rectangle();
            Rectangle.MinHeight = this.sizeSet.DescriptionHeight;
            Rectangle.MinWidth = this.sizeSet.DescriptionWidth;
            Rectangle.RenderSize = new System.Windows.Size(this.sizeSet.DescriptionWidth, this.sizeSet.DescriptionHeight);
            Rectangle.Fill = this.ringMenuBase.BackgroundColor;
            Rectangle.Opacity = this.ringMenuBase.Opacity;
            this.descriptionCanvas.MinHeight = this.sizeSet.DescriptionHeight - this.sizeSet.MarginUnit * 2;
            this.descriptionCanvas.MinWidth = this.sizeSet.DescriptionWidth;
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Vertical;
            this.navigationPanel = new StackPanel();
            this.navigationPanel.Orientation = Orientation.Horizontal;
            this.navigationPanel.Margin = new Thickness(this.sizeSet.MarginUnit / 2, this.sizeSet.MarginUnit, 0, 0);

            this.activeTitle = new TextBlock();
            this.activeTitle.Margin = new Thickness(this.sizeSet.MarginUnit * 1.5, this.sizeSet.MarginUnit, 0, 0);
            this.activeTitle.TextWrapping = TextWrapping.Wrap;
            this.activeTitle.TextAlignment = TextAlignment.Left;
            this.activeTitle.FontSize = this.sizeSet.FontSize;
            this.activeTitle.Foreground = this.ringMenuBase.ForeColor;
            this.activeTitle.FontFamily = this.ringMenuBase.FontFamily;
            this.activeTitle.MaxWidth = this.sizeSet.DescriptionWidth - this.sizeSet.MarginUnit * 3;

            this.createDescriptionContentText();

            this.descriptionContentCanvas = new Canvas();
            this.descriptionContentCanvas.Children.Add(this.activeDescription);
            panel.MinHeight = this.sizeSet.DescriptionHeight - this.sizeSet.MarginUnit * 2;
            panel.MinWidth = this.sizeSet.DescriptionWidth;
            panel.Children.Add(this.navigationPanel);
            panel.Children.Add(this.activeTitle);
            panel.Children.Add(this.descriptionContentCanvas);
            // The root breadcrumb is inserted at index 0 only after navigationPanel exists.
            this.setNavigationList();
            // E.g. DescriptionHeight 200, MarginUnit 5, DescriptionWidth 240 and centre (800, 500)
            // place both the rectangle and the stack at top 405 and left 680.
            Canvas.SetTop(Rectangle, this.mousePoint.Y - (this.sizeSet.DescriptionHeight - this.sizeSet.MarginUnit * 2) / 2);
            Canvas.SetLeft(Rectangle, this.mousePoint.X - this.sizeSet.DescriptionWidth / 2);
            Canvas.SetTop(panel, this.mousePoint.Y - (this.sizeSet.DescriptionHeight - this.sizeSet.MarginUnit * 2) / 2);
            Canvas.SetLeft(panel, this.mousePoint.X - this.sizeSet.DescriptionWidth / 2);
            this.descriptionCanvas.Children.Add(Rectangle);
            // Kept on the canvas so setDescription can grow the rectangle together with the panel.
            this.descriptionCanvas.Rectangle = Rectangle;
            this.descriptionCanvas.Children.Add(panel);
            // Each show starts with no drag, MovingCanvas back at (0,0), and Location at the
            // centre as the baseline for drag deltas.
            this.isMouseDownLeft = false;
            this.isMovedWindow = false;
            Canvas.SetTop(this.MovingCanvas, 0);
            Canvas.SetLeft(this.MovingCanvas, 0);
            this.ringMenuBase.Location = new System.Windows.Point(this.mousePoint.X, this.mousePoint.Y);
        }
        /// <summary>
        /// 説明文章コントロールを用意する
        /// </summary>
        private void createDescriptionContentText()
        {
            // A new TextBlock each call; setDescription relies on this to rebuild the body text.
            // Its width leaves one margin on each side so the text wraps inside the panel.
            this.activeDescription = new TextBlock();
            this.activeDescription.Margin = new Thickness(this.sizeSet.MarginUnit, this.sizeSet.MarginUnit, 0, 0);
            this.activeDescription.Foreground = this.ringMenuBase.BackgroundColor;
            this.activeDescription.FontFamily = this.ringMenuBase.FontFamily;
            this.activeDescription.FontSize = this.sizeSet.FontSize;
            this.activeDescription.TextWrapping = TextWrapping.Wrap;
            this.activeDescription.TextAlignment = TextAlignment.Left;
            this.activeDescription.Width = this.sizeSet.DescriptionWidth - this.sizeSet.MarginUnit * 2;
            this.activeDescription.Foreground = this.ringMenuBase.ForeColor;
        }


        private void descriptionCanvas_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving or entering the panel marks that the pointer has touched the menu, which
            // clearRingMenuWindow uses to decide on the delayed hide.
            this.IsEnteringEverObject = true;
        }

        private void descriptionCanvas_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.IsEnteringEverObject = true;
        }

        private void descriptionCanvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void descriptionCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A right release on the panel goes up one level.
            if (e.ChangedButton == MouseButton.Right)
            {
                if (e.RightButton == MouseButtonState.Released)
                {
                    this.showParentMenu();
                }
            }
            else if (e.ChangedButton == MouseButton.Left)
            {
                // A left release closes the menu or runs the active button depending on
                // DescriptionActionType; closing is skipped when the press was a drag that moved
                // the panel.
                if (this.ringMenuBase.DescriptionActionType == DescriptionActionType.Close)
                {
                    if (!this.isMovedWindow)
                    {
                        if (e.ChangedButton == MouseButton.Left)
                        {
                            this.closeTranHwnd();
                        }
                    }
                }
                else if (this.ringMenuBase.DescriptionActionType == DescriptionActionType.Run)
                {
                    this.doButtonAction(this.ActiveButton);
                }
            }
        }

        private void descriptionCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A left press starts a possible drag: the cursor's screen position becomes the
            // baseline the mouse hook measures movement from.
            this.IsEnteringEverObject = true;
            if (e.ChangedButton == MouseButton.Left && e.LeftButton == MouseButtonState.Pressed)
            {
                this.ringMenuBase.Location = new System.Windows.Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
                this.isMovedWindow = false;
                this.isMouseDownLeft = true;
            }
        }

        /// <summary>
        /// メニュー移動の途中の情報を示すコントロールにメニューのナビゲーションの情報を表示する
        /// </summary>
        private void setNavigationList()
        {
            // Adds the root breadcrumb at the front, only when RootName is non-empty.
            if (this.ringMenuBase.RootName != "")
            {
                string label = this.ringMenuBase.RootName;
                TextBlock navigation = new TextBlock();
                this.setInlineWithUnderLine(label + " > ", navigation.Inlines);
                navigation.FontSize = this.sizeSet.FontSize;
                navigation.Foreground = this.ringMenuBase.ForeColor;
                navigation.FontFamily = this.ringMenuBase.FontFamily;
                this.navigationPanel.Children.Insert(0, navigation);
            }
        }
        /// <summary>
        /// アイテムを出現させるのに使うアニメーション
        /// </summary>
        /// <param name="angle">回転角度</param>
        private void setShowingAnimation(double angle)
        {
            // One entrance step: showingCanvas turns by one item angle relative to where it is,
            // while the preview counter-turns to stay upright. Because By is relative, each new
            // preview starts where the previous one ended.
            Storyboard showingStoryBoard = new Storyboard();//showing canvas を滑らかに回転させるStoryBoard
            DoubleAnimation daRotate = new DoubleAnimation();
            daRotate.By = angle;
            daRotate.Duration = new Duration(TimeSpan.FromSeconds(showingTimePerItem));
            // Completed is hooked on daRotate, which drives the chain through
            // showingStoryBoard_Completed.
            daRotate.Completed += new EventHandler(showingStoryBoard_Completed);
            this.isAnimating = true;
            this.isShowing = true;
            DoubleAnimation daOppositeAngleToItemRenderTransform = new DoubleAnimation();
            daOppositeAngleToItemRenderTransform.By = -1 * angle;
            daOppositeAngleToItemRenderTransform.Duration = new Duration(TimeSpan.FromSeconds(showingTimePerItem));
            Storyboard.SetTargetName(daRotate, "rotateShowingTransForm");
            Storyboard.SetTargetProperty(daRotate, new PropertyPath(RotateTransform.AngleProperty));
            Storyboard.SetTargetName(daOppositeAngleToItemRenderTransform, "itemShowingRotateTransForm");
            Storyboard.SetTargetProperty(daOppositeAngleToItemRenderTransform, new PropertyPath(RotateTransform.AngleProperty));
            showingStoryBoard.Children.Add(daOppositeAngleToItemRenderTransform);
            showingStoryBoard.Children.Add(daRotate);
            this.BeginStoryboard(showingStoryBoard);
        }
        /// <summary>
        /// 表示中のアイテムを常に上で表示するために
        /// showing canvasとitemの回転角をゆっくり変更する
        /// </summary>
        /// <param name="angle"></param>
        private void setCanvasIndicateAngle(double angle)
        {
            // Snaps the entrance transforms and the ring transforms to an absolute angle, and the
            // item transforms to its negative, through 5 ms animations.
            Storyboard storyBoard = new Storyboard();
            DoubleAnimation daRotate = new DoubleAnimation();
            daRotate.To = angle;
            daRotate.Duration = new Duration(TimeSpan.FromMilliseconds(5));

            DoubleAnimation daOppositeAngleToItemRenderTransform = new DoubleAnimation();
            daOppositeAngleToItemRenderTransform.To = -1 * angle;
            daOppositeAngleToItemRenderTransform.Duration = new Duration(TimeSpan.FromMilliseconds(5));

            Storyboard.SetTargetName(daRotate, "rotateShowingTransForm");
            Storyboard.SetTargetProperty(daRotate, new PropertyPath(RotateTransform.AngleProperty));
            Storyboard.SetTargetName(daOppositeAngleToItemRenderTransform, "itemShowingRotateTransForm");
            Storyboard.SetTargetProperty(daOppositeAngleToItemRenderTransform, new PropertyPath(RotateTransform.AngleProperty));
            storyBoard.Children.Add(daOppositeAngleToItemRenderTransform);
            storyBoard.Children.Add(daRotate);

            DoubleAnimation daRotate0 = new DoubleAnimation();
            daRotate0.To = angle;
            daRotate0.Duration = new Duration(TimeSpan.FromMilliseconds(5));

            DoubleAnimation daOppositeAngleToItemRenderTransform0 = new DoubleAnimation();
            daOppositeAngleToItemRenderTransform0.To = -1 * angle;
            daOppositeAngleToItemRenderTransform0.Duration = new Duration(TimeSpan.FromMilliseconds(5));

            Storyboard.SetTargetName(daRotate0, "rotateTransForm");
            Storyboard.SetTargetProperty(daRotate0, new PropertyPath(RotateTransform.AngleProperty));
            Storyboard.SetTargetName(daOppositeAngleToItemRenderTransform0, "itemRotateTransForm");
            Storyboard.SetTargetProperty(daOppositeAngleToItemRenderTransform0, new PropertyPath(RotateTransform.AngleProperty));
            storyBoard.Children.Add(daOppositeAngleToItemRenderTransform0);
            storyBoard.Children.Add(daRotate0);
            this.BeginStoryboard(storyBoard);
        }

        /// <summary>
        /// 表示中のアイテムを常に上で表示するために
        /// showing canvasとitemの回転角をゆっくり変更する
        /// </summary>
        /// <param name="angle"></param>
        private void setShowingCanvasIndicateAngle(double angle)
        {
            // Eases only the entrance transforms to an absolute angle over 0.1 s, begun on
            // showingCanvas, and sets isAnimating with no handler that clears it.
            Storyboard storyBoard = new Storyboard();
            DoubleAnimation daRotate = new DoubleAnimation();
            daRotate.To = angle;
            daRotate.Duration = new Duration(TimeSpan.FromSeconds(0.1));
            this.isAnimating = true;
            DoubleAnimation daOppositeAngleToItemRenderTransform = new DoubleAnimation();
            daOppositeAngleToItemRenderTransform.To = -1 * angle;
            daOppositeAngleToItemRenderTransform.Duration = new Duration(TimeSpan.FromSeconds(0.1));
            Storyboard.SetTargetName(daRotate, "rotateShowingTransForm");
            Storyboard.SetTargetProperty(daRotate, new PropertyPath(RotateTransform.AngleProperty));
            Storyboard.SetTargetName(daOppositeAngleToItemRenderTransform, "itemShowingRotateTransForm");
            Storyboard.SetTargetProperty(daOppositeAngleToItemRenderTransform, new PropertyPath(RotateTransform.AngleProperty));
            storyBoard.Children.Add(daOppositeAngleToItemRenderTransform);
            storyBoard.Children.Add(daRotate);
            this.showingCanvas.BeginStoryboard(storyBoard);
        }
        /// <summary>
        /// ひとつづつ追加されていくStoryboardが終了したイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showingStoryBoard_Completed(object sender, EventArgs e)
        {
            // After clearRingMenuWindow or a finished chain has reset isAnimating, a late
            // completion adds nothing.
            if (!this.isAnimating)
            {
                return;
            }
            // The preview that just landed is replaced by a real button at the next slot.
            this.createRingMenu(this.showingItem);
            // getNextShowingItem skips hidden items, so the next one is started only while a
            // visible item is left.
            if (this.RingMenuItemCollection.Skip(this.showingItemCount + 1).Any(item => item.Visible))
            {
                this.showingItem = this.getNextShowingItem();
                this.showingCanvas.Children.Clear();
                Canvas bufferCanvas = this.createRingMenu(this.showingItem, false);//表示用のキャンバス
                this.showingCanvas.Children.Add(bufferCanvas);
                this.setShowingAnimation(this.anglePerItem);
            }
            else
            {
                // When no visible item is left, the previews are removed, all transforms return to
                // 0 and rotation input is accepted again.
                this.isAnimating = false;
                this.showingCanvas.Children.Clear();
                this.setCanvasIndicateAngle(0);//メニューを表示すると同時に親のアイテムの位置を常に上を指し示すようにします
                this.isShowing = false;
            }
        }
        /// <summary>
        /// 次の表示するアイテムを取得する
        /// </summary>
        /// <returns></returns>
        private RingMenuItem getNextShowingItem()
        {
            // Advances past hidden items; it would run off the end if none were left, so callers
            // check with Any first. E.g. in [A, B hidden, C] from index 0 it returns C with
            // showingItemCount 2.
            this.showingItemCount++;
            RingMenuItem resultItem = this.RingMenuItemCollection[this.showingItemCount];
            while (resultItem.Visible == false)
            {
                this.showingItemCount++;
                resultItem = this.RingMenuItemCollection[this.showingItemCount];
            }
            return resultItem;
        }
        /// <summary>
        /// 引数のbuttonを覆って隠すCanvasを作成して返す。
        /// </summary>
        private System.Windows.Controls.Canvas getEnableCoverCanvas(RingMenuButton button)
        {
            // A disabled button receives no mouse events, so this cover, sized like a button,
            // takes the enter, leave and mouse-up events in its place; entering it still selects
            // the button.
            EnableCoverCanvas canvas = new EnableCoverCanvas(button);
            canvas.Height = this.sizeSet.Height;
            canvas.Width = this.sizeSet.Width;
            canvas.MouseEnter += new MouseEventHandler(canvas_MouseEnter);
            canvas.MouseLeave += new MouseEventHandler(button_MouseLeave);
            canvas.MouseUp += new MouseButtonEventHandler(button_MouseUp);
            return canvas;
        }

        #region eventHandlers
        /// <summary>
        /// Childrenリストで指定したインデックスのCanvasにマウスが入ったときコマンドボタンにマウスが入った状態にしている
        /// </summary>
        private void canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            // The sender is a cover canvas, as this handler is attached only in
            // getEnableCoverCanvas.
            EnableCoverCanvas enableCoverCanvas = sender as EnableCoverCanvas;
            RingMenuButton button = enableCoverCanvas.Button;
            if (this.ActiveButton != button)
            {
                this.ActiveButton.Background = this.ringMenuBase.BackgroundColor;
                button.Background = this.ringMenuBase.ActiveBackGroundColor;
            }
            this.ActiveButton = button;
            this.IsEnteringEverObject = true;
        }
        #endregion
        /// <summary>
        /// 現在の角度にアイテムのボタンを生成してrootCanvasに追加するメソッド
        /// </summary>
        /// <param name="item"></param>
        private void createRingMenu(RingMenuItem item)
        {
            // Builds a real button at the next slot and shows it on the rotating rootCanvas.
            Canvas canvas = this.createRingMenu(item, true);
            this.rootCanvas.Children.Add(canvas);
        }
        /// <summary>
        /// キャッシュ用のcanvasを使うことができるかチェックする
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isTrueItem">本物のアイテムか</param>
        /// <returns></returns>
        private bool canUseCacheCanvas(RingMenuItem item, bool isTrueItem)
        {
            // A cached canvas is usable only when the item is unchanged, was built before, is
            // requested as a real button, no RingMenu property changed since the last close, and
            // the cache is not already on rootCanvas.
            if (item.isChangedValue)
            {
                return false;
            }
            if (item.CacheCanvas == null)
            {
                return false;
            }
            if (isTrueItem == false)
            {
                return false;
            }
            if (this.ringMenuBase.IsPropertiesChanged == true)
            {
                return false;
            }
            if (item.CacheCanvas.Parent == this.rootCanvas)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 表示用のRingMenuを生成する
        /// </summary>
        /// <param name="item">リングメニューのアイテム</param>
        /// <param name="isTrueItem">表示用なのか実際の挙動を作成するための物か</param>
        /// <returns></returns>
        private Canvas createRingMenu(RingMenuItem item, bool isTrueItem)
        {
            // Builds one button canvas holding the button, icon, label and state overlay. Real
            // items (isTrueItem) get event handlers, a ring slot, a cache entry and a place in
            // showedItems; previews sit at the top and turn with the entrance transforms.
            string label = item.Label;
            string icon = item.IconPath;
            Canvas buttonCanvas;//内部に設定を変更する
            Canvas iconCanvasBuff;

            buttonCanvas = new Canvas();
            if (isTrueItem)
            {
                // Only real items record the canvas as cache and clear their changed flag.
                item.CacheCanvas = buttonCanvas;
                item.isChangedValue = false;
            }
            RingMenuButton button = new RingMenuButton();
            button.MinHeight = this.sizeSet.Height;
            button.MinWidth = this.sizeSet.Width;
            button.Background = this.ringMenuBase.BackgroundColor;
            if (this.ringMenuBase.Style != null)
            {
                button.Style = this.ringMenuBase.Style;
            }
            button.BaseItem = item;
            if (isTrueItem)
            {
                button.MouseLeave += new MouseEventHandler(button_MouseLeave);
                button.MouseEnter += new MouseEventHandler(button_MouseEnter);
                button.Click += new RoutedEventHandler(button_Click);
                button.MouseUp += new MouseButtonEventHandler(button_MouseUp);
                // Binds the item's MethodName to the source type, once per item.
                this.setMethodToItem(item, button, this.baseType);
            }
            button.Opacity = this.ringMenuBase.Opacity;
            buttonCanvas.Children.Add(button);
            // While RingMenu properties are unchanged, an icon loaded before (Image or
            // ImageCanvas, stored by the loaders) is reused after being detached from its previous
            // canvas, since an element has one parent; otherwise the icon is loaded again.
            if (!this.ringMenuBase.IsPropertiesChanged)
            {
                if (item.Image != null)
                {
                    //currentButtonを覆うCanvasは生成せず、直接アイコンのCanvasを用意する。
                    iconCanvasBuff = new Canvas();
                    iconCanvasBuff.Focusable = false;
                    iconCanvasBuff.IsEnabled = false;
                    iconCanvasBuff.IsHitTestVisible = false;
                    if (item.Image.Parent != null)
                    {
                        ((System.Windows.Controls.Canvas)item.Image.Parent).Children.Remove(item.Image);
                    }
                    iconCanvasBuff.Children.Add(item.Image);
                    item.Image.Width = this.sizeSet.IconWidth;
                    item.Image.Height = this.sizeSet.IconHeight;
                }
                else if (item.ImageCanvas != null)
                {
                    //currentButtonを覆うCanvasは生成せず、直接アイコンのCanvasを用意する。
                    if (item.ImageCanvas.Parent != null)
                    {
                        ((System.Windows.Controls.Canvas)item.ImageCanvas.Parent).Children.Remove(item.ImageCanvas);
                    }
                    iconCanvasBuff = item.ImageCanvas;
                    iconCanvasBuff.Height = this.sizeSet.IconHeight;
                    iconCanvasBuff.Width = this.sizeSet.IconWidth;
                    iconCanvasBuff.Focusable = false;
                    iconCanvasBuff.IsEnabled = false;
                    iconCanvasBuff.IsHitTestVisible = false;
                }
                else
                {
                    iconCanvasBuff = this.getIconCanvas(icon, item);
                }
            }
            else
            {
                iconCanvasBuff = this.getIconCanvas(icon, item);
            }
            // Centres the icon: button width 80 and icon width 32 give 24 on each side.
            double marginLeft = (this.sizeSet.Width - this.sizeSet.IconWidth) / 2;
            iconCanvasBuff.Margin = new System.Windows.Thickness(marginLeft, this.sizeSet.MarginUnit, marginLeft, 0);
            buttonCanvas.Children.Add(iconCanvasBuff);
            TextBlock buttonLabel = new TextBlock();
            buttonLabel.Width = this.sizeSet.Width - this.sizeSet.MarginUnit * 2;
            // The label starts one pixel below the icon row.
            buttonLabel.Margin = new System.Windows.Thickness(this.sizeSet.MarginUnit, this.sizeSet.IconHeight + this.sizeSet.MarginUnit + 1, 0, 0);
            buttonLabel.IsHitTestVisible = false;
            buttonLabel.TextWrapping = TextWrapping.Wrap;
            buttonLabel.TextAlignment = TextAlignment.Center;
            buttonLabel.FontSize = this.sizeSet.FontSize;
            buttonLabel.Foreground = this.ringMenuBase.ForeColor;
            buttonLabel.TextTrimming = TextTrimming.CharacterEllipsis;
            buttonLabel.FontFamily = this.ringMenuBase.FontFamily;
            buttonCanvas.Children.Add(buttonLabel);
            // Labels longer than two lines are shortened; IsAbbreviated then lets activation show
            // the full label.
            string outputString = this.getAdjustText(label, 2);
            if (outputString != label)
            {//表示しきれないタイトルの場合、略表示中にする
 button.IsAbbreviated = true;
            }
            this.setInlineWithUnderLine(outputString, buttonLabel.Inlines);
            button.BaseCanvas = buttonCanvas;
            button.IconCanvas = iconCanvasBuff;
            button.LabelTextBlock = buttonLabel;

            Canvas stateCanvas = new Canvas();
            buttonCanvas.Children.Add(stateCanvas);
            buttonCanvas.RenderSize = new System.Windows.Size(this.sizeSet.Width, this.sizeSet.Height);

            Point point;
            // Real buttons take the current slot on the circle and advance it; with 4 items the
            // slots are -90, 0, 90 and 180, and a slot past 360 is folded back.
            if (isTrueItem)
            {
                point = CirclePosition.getPointOnCircle(this.tempoRadius, this.currentShowingAngle);
                this.pointList.Add(point);
                this.angleList.Add(this.currentShowingAngle);
                this.currentShowingAngle += this.anglePerItem;//最後に一つあたりの角度を足します
 if (this.currentShowingAngle > 360)
                {
                    this.currentShowingAngle -= 360;
                }
                // Assigned the shared item transform, so the counter-rotation during ring rotation
                // applies to all buttons at once.
                buttonCanvas.RenderTransform = this.itemRotateTransForm;
            }
            else
            {
                // Previews start at -90, the top, and reach their slot by the showing canvas
                // turning.
                point = CirclePosition.getPointOnCircle(this.tempoRadius, -90);
                buttonCanvas.RenderTransform = this.itemShowingRotateTransForm;//表示用の場合には違う回転のコントロールに接続しておきます
 }


            // Offsets the circle point by the centre and by half the button size so the button's
            // centre lands on the point.
            Canvas.SetTop(buttonCanvas, point.Y + this.mousePoint.Y - this.sizeSet.Height / 2);
            Canvas.SetLeft(buttonCanvas, point.X + this.mousePoint.X - this.sizeSet.Width / 2);

            if (item.CheckState != CheckState.UnChecked)
            {
                Canvas levelMarkCanvas = this.getCheckStateCanvas(item);
                levelMarkCanvas.Margin = new System.Windows.Thickness(this.sizeSet.MarginUnit, this.sizeSet.MarginUnit, 0, 0);
                stateCanvas.Children.Add(levelMarkCanvas);
            }
            // A disabled item gets a disabled button, a black label and the cover canvas that
            // still reports pointer movement.
            if (item.IsEnable == false)
            {
                button.IsEnabled = item.IsEnable;//無効はマウス反応処理しない
                button.IsItemEnable = item.IsEnable;
                buttonLabel.Foreground = Brushes.Black;
                stateCanvas.Children.Add(this.getEnableCoverCanvas(button));
            }
            if (isTrueItem)
            {
                // Appending in creation order keeps showedItems aligned with the slots.
                this.showedItems.Add(button);
            }
            return buttonCanvas;
        }
        /// <summary>
        /// チェック状態を表示するキャンバスを生成する
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private System.Windows.Controls.Canvas getCheckStateCanvas(RingMenuItem item)
        {
            Canvas checkStateCanvas = new Canvas();
            checkStateCanvas.Focusable = false;
            checkStateCanvas.IsEnabled = false;
            checkStateCanvas.IsHitTestVisible = false;
            // Check images are half the icon size.
            double w = this.sizeSet.IconHeight / 2;
            double h = this.sizeSet.IconWidth / 2;
            System.Windows.Size iconSize = new System.Windows.Size(w, h);
            BitmapSource bitmap;
            // The GDI bitmap is only a copy source, deleted once the BitmapSource holds its pixels.
            IntPtr hBitmap;

            // Indeterminate uses one resource image, and every other state that reaches here the
            // check image.
            if (item.CheckState == CheckState.Indeterminate)
            {
                hBitmap = Properties.Resources.Indeterminate2.GetHbitmap();
                bitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            else
            {
                hBitmap = Properties.Resources.Check2.GetHbitmap();
                bitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            Win32Helper.DeleteObject(hBitmap);

            Image imageResult = new Image();

            imageResult.Width = iconSize.Width;
            imageResult.Height = iconSize.Height;
            imageResult.Source = bitmap;

            checkStateCanvas.Children.Add(imageResult);
            return checkStateCanvas;
        }
        /// <summary>
        /// メニュー内部的に設定されたメソッドを設定する
        /// </summary>
        /// <param name="item"></param>
        /// <param name="button"></param>
        private void setMethodToItem(RingMenuItem item, RingMenuButton button, Type baseType)
        {
            // Binds only when a method name is set and no ButtonAction handler exists yet;
            // createRingMenu runs on every show, so without the check the method would be
            // subscribed again each time. Public and non-public instance methods on baseType
            // taking (object, RoutedEventArgs) are searched.
            if (item.MethodName != "" && item.GetEventDelegates("ButtonAction") == null)
            {
                string methodName = item.MethodName;
                MethodInfo method = baseType.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, new Type[] { typeof(object), typeof(RoutedEventArgs) }, null);
                RoutedEventHandler methodDelegate = (RoutedEventHandler)Delegate.CreateDelegate(typeof(RoutedEventHandler), this.ringMenuBase.SourceObject, method);

                button.BaseItem.ButtonAction += methodDelegate;
            }
        }
        /// <summary>
        /// 表示を短く調整する
        /// </summary>
        /// <param name="labelText">調整するテキスト</param>
        /// <param name="button">RingMenuButton </param>
        /// <param name="lineCount">行数</param>
        private string getAdjustText(string labelText, RingMenuButton button, int lineCount)
        {
            // Shortens by measuring: characters are appended to the button's label one at a time,
            // each height increase counts as a new line, and when the count reaches lineCount the
            // text so far plus "..." is returned. With lineCount 2 the result ends with the first
            // character of the second line.
            TextBlock currentButtonLabelBuffer = button.LabelTextBlock;
            currentButtonLabelBuffer.Inlines.Clear();
            char[] moziretsuBuffer = labelText.ToCharArray();

            double heightBuffer = 0;
            int countBuffer = 0;
            foreach (char moji in moziretsuBuffer)
            {
                currentButtonLabelBuffer.Text += moji;
                currentButtonLabelBuffer.UpdateLayout();
                if (heightBuffer < currentButtonLabelBuffer.ActualHeight)
                {
                    countBuffer++;
                    heightBuffer = currentButtonLabelBuffer.ActualHeight;
                }
                if (countBuffer == lineCount)
                {
                    currentButtonLabelBuffer.Text = currentButtonLabelBuffer.Text + "...";
                    String resultString = currentButtonLabelBuffer.Text;
                    currentButtonLabelBuffer.Inlines.Clear();
                    return resultString;
                }
            }
            currentButtonLabelBuffer.Inlines.Clear();
            // A label that never reaches lineCount lines is returned as given; the borrowed
            // TextBlock is cleared either way.
            return labelText;
        }
        /// <summary>
        /// 指定した文字が表示した時に使われる大きさを取得する
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        private double getTextWidth(char character)
        {
            // Rough width units by Shift_JIS byte count: one-byte characters count 1, or 1.6 if
            // upper case; two-byte characters count 2, or 2.5 for CJK ideographs. "&" counts 0, as
            // setInlineWithUnderLine drops it. E.g. "Ab" plus one ideograph gives 1.6 + 1 + 2.5 =
            // 5.1.
            double resultWidth = 0;
            string S_character = character.ToString();
            byte[] encodedCharacter = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(S_character);
            if (S_character != "&")
            {
                if (encodedCharacter.Length == 1)
                {
                    if (Char.IsUpper(character))
                    {
                        resultWidth = 1.6;
                    }
                    else
                    {
                        resultWidth = 1;
                    }
                }
                else
                {
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\p{IsCJKUnifiedIdeographs}");
                    if (reg.IsMatch(character.ToString()))
                    {//漢字の場合
                        resultWidth += 2.5;
                    }
                    else
                    {
                        resultWidth = 2;
                    }
                }
            }
            return resultWidth;
        }
        /// <summary>
        /// 改行を挿入できる最後の位置を取得する
        /// </summary>
        /// <param name="text">探しの対象</param>
        private int lastIndexOfBreaking(string text)
        {
            // 半角スペースか全角スペースの配置を探索 
            Int32 spaceIndex = text.LastIndexOfAny(new char[] { ' ', '　' });
            // 半角文字と全角文字の境界を探索 
            Int32 boundaryIndex = 0;
            // 半角文字なら真 
            bool hankaku = false;
            // インデックス 
            Int32 i = 0;
            // Records where runs of one-byte UTF-8 characters and of other characters begin: "ab"
            // followed by three Japanese characters gives 2, and three Japanese characters
            // followed by "ab" gives 3. The later of that and the last space wins; 0 also results
            // when there is no space and no switch.
            foreach (char c in text)
            {
                byte[] sjBytes = System.Text.Encoding.UTF8.GetBytes(c.ToString());
                if (sjBytes.Length == 1)
                {
                    if (!hankaku)
                        boundaryIndex = i;
                    hankaku = true;
                }
                else
                {
                    if (hankaku)
                        boundaryIndex = i;
                    hankaku = false;
                }
                i++;
            }
            return Math.Max(spaceIndex, boundaryIndex);
        }
        /// <summary>
        /// 表示を短く調整する
        /// </summary>
        /// <param name="labelText">調整するテキスト</param>
        /// <param name="targetCount">調整する対象の行数</param>
        private string getAdjustText(string labelText, int targetCount)
        {
            // Wraps by the rough widths of getTextWidth against the per-line maximum for the size
            // type and, on reaching targetCount lines, cuts the text and appends "...". Tabs count
            // as four spaces.
            int maxGyouMojisuu = GetSizeSetHelper.lineStringMax(this.ringMenuBase.SizeType);
            int gyoubunkatsu_siteki = 0;
            //tab→空白４文字分
            string workingLabelString = labelText.Replace("\t", "    ");
            double width = 0;
            int line = 0;
            for (int i = 0; i < workingLabelString.Length; i++)
            {
                width += this.getTextWidth(workingLabelString[i]);
                if (width >= maxGyouMojisuu)
                {
                    // Prefix before the character that filled the line; its last break point
                    // decides how the text is cut or carried to the next line.
                    string pretemporaryResult = workingLabelString.Remove(i);
                    line++;
                    if (line == targetCount)
                    {
                        // A label is returned whole when the overflowing character is its last one
                        // and takes one Shift_JIS byte.
                        if (!((workingLabelString.Length - 1 == i) && System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(workingLabelString[workingLabelString.Length - 1].ToString()).Length == 1))
                        {
                            int indexBuffer;
                            indexBuffer = this.lastIndexOfBreaking(pretemporaryResult);
                            // Cuts just before the last break point when it lies beyond the
                            // previous split; otherwise keeps i - 3 characters. E.g. with a line
                            // maximum of 10 and 12 two-byte characters, lines fill at indexes 4
                            // and 9, no break point exists, so 6 characters remain before "...".
                            if (indexBuffer != 0 && indexBuffer > gyoubunkatsu_siteki + 1)
                            {
                                workingLabelString = workingLabelString.Remove(indexBuffer - 1);
                            }
                            else
                            {
                                workingLabelString = workingLabelString.Remove(i - 3);
                            }
                            if (!workingLabelString.EndsWith("..."))
                            {
                                workingLabelString += "...";
                            }
                        }                        
                        return workingLabelString;
                    }
                    else
                    {
                        // When the break point holds a one-byte character, the width restarts at
                        // 0, or at minus a space's width when the filling character is a space,
                        // plus the widths from the break point up to the filling character;
                        // otherwise the new line starts at 0.
                        if (System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(workingLabelString[this.lastIndexOfBreaking(pretemporaryResult)].ToString()).Length == 1)
                        {
                            width = 0;
                            if (workingLabelString[i] == ' ' || workingLabelString[i] == '　')
                            {
                                if (workingLabelString[i] == ' ')
                                {
                                    width = -1;
                                }
                                else
                                {
                                    width = -2;
                                }
                            }


                            int pwIndex = this.lastIndexOfBreaking(pretemporaryResult);//行の区切り
                            if (pwIndex != 0)
                            {
                                for (int j = pwIndex; j < i;j++)
                                {
                                    width += this.getTextWidth(workingLabelString[j]);
                                }
                            }
                        }
                        else
                        {
                            width = 0;
                        }
                    }
                    gyoubunkatsu_siteki = i - gyoubunkatsu_siteki;

                }

            }
            // Labels that never reach targetCount lines come back unchanged apart from tabs turned
            // into spaces.
            return workingLabelString;
        }

        /// <summary>
        /// "&amp;"の次の文字に下線を付けてテキストをInlineに追加する
        /// </summary>
        /// <param name="labelText">追加するテキスト</param>
        /// <param name="inlines">追加先のInline</param>
        private void setInlineWithUnderLine(string labelText, InlineCollection inlines)
        {
            // Each & underlines the character after it and is itself dropped: "&File" gives an
            // empty run, an underlined F and "ile", and "a&&b" shows an underlined &. A trailing &
            // is kept as plain text.
            if (labelText.Contains("&"))
            {
                string restText = labelText;
                while (restText.Contains("&"))
                {
                    int index = restText.IndexOf("&");
                    if (index < restText.Length - 1)
                    {
                        string frontText = restText.Remove(index);
                        inlines.Add(new Run(frontText));
                        char underLineCharacter = restText[index + 1];
                        Underline underline = new Underline();
                        underline.Inlines.Add(underLineCharacter.ToString());
                        inlines.Add(underline);
                        restText = restText.Remove(0, index + 2);
                    }
                    else
                    {
                        inlines.Add(new Run(restText));
                        restText = "";
                    }
                }
                inlines.Add(new Run(restText));
                return;
            }
            inlines.Add(new Run(labelText));
        }

        #region eventAction
        /// <summary>
        /// Set when the pointer enters or leaves a button, a cover or the panel, or clicks a
        /// button, and cleared by showMenus; clearRingMenuWindow hides the window after a delay
        /// only when it is set.
        /// </summary>
        internal bool IsEnteringEverObject
        {
            get
            {
                return this.isEnteringEverObject;
            }
            set
            {
                this.isEnteringEverObject = value;
            }
        }

        /// <summary>
        /// Hit-tests this window at the cursor: nothing hit or a Border counts as outside, any
        /// other element as inside. The mouse hook uses it to leave clicks on the menu to WPF.
        /// </summary>
        internal bool IsEnteringObject
        {
            get
            {
                Point p = this.GetMousePoint();
                IInputElement inputElement = this.InputHitTest(p);
                if (inputElement == null)
                {
                    return false;
                }
                Type type = inputElement.GetType();
                if (type != typeof(Border))
                {
                    return true;
                }
                return false;
            }
        }
        
        private bool isEnteringEverObject = false;
        private void button_MouseLeave(object sender, MouseEventArgs e)
        {
            this.IsEnteringEverObject = true;
        }

        private void button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A right release on a button toggles the description panel and is marked handled.
            if (e.ChangedButton == MouseButton.Right)
            {
                e.Handled = true;
                if (this.descriptionCanvas.Visibility == Visibility.Visible)
                {
                    this.descriptionCanvas.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.descriptionCanvas.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        #region Add Configure


        /// <summary>
        /// Builds an icon canvas, tries the loaders that item.LoadingType permits in turn (file
        /// image, file XAML, resources) and returns the first success; a failed loader falls
        /// through to the next, and no icon or no success leaves an empty canvas.
        /// </summary>
        private Canvas getIconCanvas(string iconSource, RingMenuItem item)
        {
            Canvas iconCanvasBuff = new Canvas();
            iconCanvasBuff.Focusable = false;
            iconCanvasBuff.IsEnabled = false;
            iconCanvasBuff.IsHitTestVisible = false;
            double w = this.sizeSet.IconHeight;
            double h = this.sizeSet.IconWidth;
            System.Windows.Size iconSize = new System.Windows.Size(w, h);

            if (iconSource != "")
            {
                string filePath = "";
                // A path containing ":" is used as is; otherwise it is joined to the XML
                // directory. XmlFileLocation reads RelatedSourceLocation, so when it is empty the
                // third test holds and the startup folder is used.
                if (iconSource.Contains(":"))
                {
                    filePath = iconSource;
                }
                else if (this.XmlFileLocation != "")
                {
                    filePath = this.XmlFileLocation + "\\" + iconSource;
                }
                else if (this.ringMenuBase.RelatedSourceLocation == "")
                {
                    filePath = System.Windows.Forms.Application.StartupPath + "\\" + iconSource;
                }
                // 画像ファイルから画像を取得する
                if ((item.LoadingType & IconLodingType.Image) == IconLodingType.Image)
                {
                    {
                        try
                        {
                            iconCanvasBuff = this.getBitmapIconCanvas(filePath, iconCanvasBuff, iconSize, item);
                            return iconCanvasBuff;
                        }
                        catch
                        {
                        }
                    }
                }

                // xamlファイルから画像を取得する。
                if ((item.LoadingType & IconLodingType.Xaml) == IconLodingType.Xaml)
                {
                    {
                        try
                        {
                            iconCanvasBuff = this.getXamlIconCanvas(filePath, iconCanvasBuff, iconSize, item);
                            return iconCanvasBuff;
                        }
                        catch
                        {
                        }
                    }
                }
                // リソースから画像を取得する
                if ((item.LoadingType & IconLodingType.ImageFromResources) == IconLodingType.ImageFromResources || (item.LoadingType & IconLodingType.XamlFromResouces) == IconLodingType.XamlFromResouces)
                {
                    {
                        try
                        {
                            iconCanvasBuff = this.getIconCanvasFromResources(filePath, iconCanvasBuff, iconSize, item);
                            return iconCanvasBuff;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return iconCanvasBuff;
        }
        /// <summary>
        /// XAMLファイルからアイコンのCanvasを取り出し、用意する
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="icon"></param>
        /// <param name="iconSize"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private Canvas getXamlIconCanvas(string filePath, Canvas icon, System.Windows.Size iconSize, RingMenuItem item)
        {
            //フォルダ内にあるXAML形式の場合、Viewboxに格納するようにする
            Canvas resultIconCanvas = new Canvas();
            // File XAML must have a Canvas root; it is wrapped in a Viewbox stretched to the icon
            // size, so a drawing of any size scales to fit.
            Viewbox viewBox = new Viewbox();
            viewBox.Stretch = System.Windows.Media.Stretch.Fill;
            resultIconCanvas.Children.Add(viewBox);
            Canvas canvas;
            using (XmlTextReader reader = new XmlTextReader(filePath))
            {
                // DTDs are rejected while reading the file.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                canvas = (Canvas)XamlReader.Load(reader);
            }
            canvas.IsHitTestVisible = false;
            canvas.VerticalAlignment = VerticalAlignment.Stretch;
            resultIconCanvas.Width = iconSize.Width;
            resultIconCanvas.Height = iconSize.Height;
            resultIconCanvas.RenderSize = iconSize;
            viewBox.Width = iconSize.Width;
            viewBox.Height = iconSize.Height;
            viewBox.RenderSize = iconSize;
            viewBox.Child = canvas;
            icon = resultIconCanvas;//前に作ったiconを上書き
            // Stored on the item so createRingMenu can reuse the canvas on later shows.
            item.ImageCanvas = icon;
            return icon;
        }
        /// <summary>
        /// 画像ファイルから画像を取り出し、アイコンのCanvasに追加する
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="icon"></param>
        /// <param name="iconSize"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private Canvas getBitmapIconCanvas(string filePath, Canvas icon, System.Windows.Size iconSize, RingMenuItem item)
        {
            //Bitmapファイルから画像を取り出すようにする
            Uri myUri = new Uri(filePath);
            // The image is stored on the item for reuse and added to the canvas passed in.
            var bi = new BitmapImage(myUri);
            Image image = new Image();
            image.Width = iconSize.Width;
            image.Height = iconSize.Height;
            image.Source = bi;
            item.Image = image;
            icon.Children.Add(image);
            return icon;
        }
        /// <summary>
        /// filestreamに格納したReSourceファイルからBitmapを格納したImageを取り出す。
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="icon"></param>
        /// <param name="iconSize"></param>
        /// <returns></returns>
        private Canvas getBitmapIconCanvas(System.IO.Stream stream, Canvas icon, System.Windows.Size iconSize, RingMenuItem item)
        {
            //Bitmapファイルから画像を取り出すようにする
            BitmapImage inputImage = new BitmapImage();
            // BeginInit and EndInit with StreamSource decode the bitmap from the resource stream.
            inputImage.BeginInit();
            inputImage.StreamSource = stream;
            inputImage.EndInit();
            FormatConvertedBitmap newImage = new FormatConvertedBitmap();
            newImage.BeginInit();
            newImage.Source = inputImage;
            newImage.EndInit();
            Image image = new Image();
            image.Width = iconSize.Width;
            image.Height = iconSize.Height;
            image.Source = newImage;
            icon.Children.Add(image);
            item.Image = image;
            return icon;
        }
        /// <summary>
        /// XAMLのファイルから画像を取り出す
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="icon"></param>
        /// <param name="iconSize"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private Canvas getXamlIconCanvas(System.IO.Stream stream, Canvas icon, System.Windows.Size iconSize, RingMenuItem item)
        {
            // Resource XAML must also have a Canvas root; it is sized directly, without a Viewbox,
            // and replaces the canvas passed in.
            Canvas resultCanvas = (Canvas)XamlReader.Load(stream);
            resultCanvas.IsHitTestVisible = false;
            resultCanvas.VerticalAlignment = VerticalAlignment.Stretch;
            resultCanvas.Width = iconSize.Width;
            resultCanvas.Height = iconSize.Height;
            resultCanvas.RenderSize = iconSize;
            icon = resultCanvas;//前に作ったiconを上書き
            item.ImageCanvas = icon;
            return icon;
        }
        private Canvas getIconCanvasFromResources(string iconSource, Canvas icon, System.Windows.Size iconSize, RingMenuItem item)
        {
            Assembly assembly = this.ringMenuBase.Assembly;//アセンブリをとってくる
            // Resource names are the source type's namespace plus "." plus IconPath.
            Type sourceType = assembly.GetType(this.ringMenuBase.SourceObjectName);//アセンブリからソースを指定するやつ
            string nameSpace = sourceType.Namespace;
            System.IO.Stream stream;
            // GetManifestResourceStream gives null for an unknown name, so both loaders then fail
            // and the passed canvas comes back unchanged. XAML is tried before bitmap.
            stream = assembly.GetManifestResourceStream(nameSpace + "." + item.IconPath);//ManifestResourceStreamを取得
            if ((item.LoadingType & IconLodingType.XamlFromResouces) == IconLodingType.XamlFromResouces)
            {
                //リソースのストリームからXAMLのCanvasを取り出してくる
                {
                    try
                    {
                        icon = this.getXamlIconCanvas(stream, icon, iconSize, item);
                        return icon;
                    }
                    catch
                    {
                    }
                }
            }
            if ((item.LoadingType & IconLodingType.ImageFromResources) == IconLodingType.ImageFromResources)
            {
                //リソースのストリームから、BitmapのSource付きImageControlを取り出してくる
                {
                    try
                    {
                        icon = this.getBitmapIconCanvas(stream, icon, iconSize, item);
                        return icon;
                    }
                    catch
                    {
                    }
                }
            }

            return icon;
        }
        #endregion
        /// <summary>
        /// 回転角度を変更しつつアイテムを追加していく
        /// </summary>
        /// <param name="items">回転角度を変更しつつアイテムを追加していく</param>
        /// <param name="locationAngle">1アイテム当たりの回転角度</param>
        /// <param name="startAngle">開始する回転角度</param>
        private void addRingMenuItems(RingMenuItemCollection items, double locationAngle, double startAngle)
        {
            // Clears both canvases and showedItems, then lays out the items from startAngle,
            // locationAngle apart, in the way ShowingType selects; the first button becomes active
            // in every mode.
            this.showingCanvas.Children.Clear();//表示終了と同時にアイテム移動の演出に使うコントロールを除去する
            this.rootCanvas.Children.Clear();
            this.showedItems.Clear();//表示してるアイテムを空にする
            this.RingMenuItemCollection = items;

            this.currentShowingAngle = startAngle;//現在の表示する角度を開始を指定した角度にする
            this.anglePerItem = locationAngle;
            this.showingItemCount = 0;
            this.showingItem = items[this.showingItemCount];
            int currentNumMenu = items.Count;
            // Timing and radius use the full item count, hidden items included, while the angle
            // passed in comes from visible items only.
            this.showingTimePerItem = this.ringMenuBase.ShowingRate / currentNumMenu;
            this.tempoRadius = this.sizeSet.DefaultRadius + currentNumMenu * this.sizeSet.RadiusRate;
            if (this.ringMenuBase.ShowingType == ShowingType.Animation)
            {
                // Animated showing places item 0 directly, and the rest fly in one by one from
                // showingStoryBoard_Completed.
                if (items.Skip(1).Any(item => item.Visible))
                {
                    this.showingItem = this.getNextShowingItem();
                    this.showingCanvas.Children.Clear();
                    Canvas bufferCanvas = this.createRingMenu(this.showingItem, false);//表示用のキャンバス
                    this.showingCanvas.Children.Add(bufferCanvas);
                    this.setShowingAnimation(this.anglePerItem);
                }
                // Item 0 is placed straight away and made active while the chain animates the
                // rest.
                this.createRingMenu(items[0]);
                this.showedItems[0].Background = this.ringMenuBase.ActiveBackGroundColor;//0番目のアイテムを選択状態にする
                this.ActiveButton = this.showedItems[0];
            }
            else if (this.ringMenuBase.ShowingType == ShowingType.FadeIn)
            {
                foreach (RingMenuItem item in items)
                {
                    if (item.Visible == true)//表示対象の場合はコントロール                    
                    {
                        this.createRingMenu(item);
                    }
                }
                this.showedItems[0].Background = this.ringMenuBase.ActiveBackGroundColor;//0番目のアイテムを選択状態にする
                this.ActiveButton = this.showedItems[0];
                // FadeIn builds every visible button, then fades rootCanvas in.
                this.setOpacityAnimation();//透明度を変えつつ表示する
            }
            else
            {
                foreach (RingMenuItem item in items)
                {
                    if (item.Visible == true)//表示対象の場合はコントロール
                    {
                        this.createRingMenu(item);
                    }
                }
                this.showedItems[0].Background = this.ringMenuBase.ActiveBackGroundColor;//0番目のアイテムを選択状態にする
                this.ActiveButton = this.showedItems[0];//0番目のアイテムをアクティブにする。
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread: waits a second, then marshals to the UI thread only if the
            // menu is still closed.
            System.Threading.Thread.Sleep(1000);

            if (this.ringMenuBase.IsOpen == false)//閉じていたらウインドウを隠す
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new RingMenuWindow.VisibleChangeDelegate(this.visibleChange));

            }
        }
        /// <summary>
        /// Signature used to marshal visibleChange onto the UI thread from worker_DoWork.
        /// </summary>
        private delegate void VisibleChangeDelegate();
        private void visibleChange()
        {
            // Checked again on the UI thread, since the menu may have reopened while the call was
            // queued.
            if (this.ringMenuBase.IsOpen == false)//閉じていたらウインドウを隠す
            {
                this.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 表示中の透明度を遷移
        /// </summary>
        private void setOpacityAnimation()
        {
            Storyboard sb = new Storyboard();
            DoubleAnimation da = new DoubleAnimation();
            // Fades the element named rootCanvas from 0.5 to 1 over 0.3 s; rotation input is
            // refused until opacityStoryBoard_Completed clears the flags.
            da.From = 0.5;
            da.To = 1;
            da.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            da.Completed += new EventHandler(opacityStoryBoard_Completed);
            this.isAnimating = true;
            this.isShowing = true;
            Storyboard.SetTargetName(da, "rootCanvas");
            Storyboard.SetTargetProperty(da, new PropertyPath(Grid.OpacityProperty));

            sb.Children.Add(da);
            this.BeginStoryboard(sb);
        }
        /// <summary>
        /// 表示中の透明度を遷移終了後の動作
        /// </summary>
        private void opacityStoryBoard_Completed(object sender, EventArgs e)
        {
            this.isAnimating = false;
            this.isShowing = false;
        }
        #region eventAction
        /// <summary>
        /// リングメニューコマンドアイテムをクリックしたら表示がきえる
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // A click runs the button's item, as Return and the middle button do through the
            // hooks.
            RingMenuButton button = (RingMenuButton)sender;
            this.doButtonAction(button);
            this.IsEnteringEverObject = true;
        }
        /// <summary>
        /// リングメニューコマンドアイテムにマウスが入るとActiveButtonに設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering a button makes it active.
            RingMenuButton button = (RingMenuButton)sender;
            this.ActiveButton = button;
            this.IsEnteringEverObject = true;
        }
        #endregion
    }
}
