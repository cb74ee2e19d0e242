using System;

namespace RingMenuForOS
{
    /// <summary>注意表示ウィンドウ</summary>
    public class StartupDialogWindow : System.Windows.Forms.Form
    {
        #region コンポーネント デザイナで生成されたコード 
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.PictureBox pictureBox1;

        private SettingWindow settingWindow;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose( bool disposing ){
            if( disposing ){
                if(components != null){
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupDialogWindow));
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.AccessibleDescription = null;
            this.button1.AccessibleName = null;
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackgroundImage = null;
            this.button1.Font = null;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.AccessibleDescription = null;
            this.button2.AccessibleName = null;
            resources.ApplyResources(this.button2, "button2");
            this.button2.BackgroundImage = null;
            this.button2.Font = null;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // checkBox1
            // 
            this.checkBox1.AccessibleDescription = null;
            this.checkBox1.AccessibleName = null;
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.BackgroundImage = null;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Font = null;
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.AccessibleDescription = null;
            this.pictureBox1.AccessibleName = null;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackgroundImage = null;
            this.pictureBox1.Font = null;
            this.pictureBox1.Image = global::RingMenuForOS.Properties.Resources.question;
            this.pictureBox1.ImageLocation = null;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // StartupDialogWindow
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.Name = "StartupDialogWindow";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.ComponentModel.IContainer components = null;
        #endregion
        /// <summary>主となるコンストラクタ</summary>
        public StartupDialogWindow(SettingWindow rootWindow)
        {
            InitializeComponent();
            settingWindow = rootWindow;
            // Reads the saved "checkAlways" value; any text other than "True" leaves the box
            // unchecked.
            var checkAlways = settingWindow.SettingDocument.SelectSingleNode("setting/RunStartup").Attributes["checkAlways"].Value.Equals("True");
            checkBox1.Checked = checkAlways;
        }
        //OKボタン
        private void button1_Click(object sender, EventArgs e)
        {
            // スタートアップフォルダにショートカットを落とす
            settingWindow.SettingDocument.SelectSingleNode("setting/RunStartup").Attributes["setStartup"].Value = true.ToString();
            createShortcutInStartup();
            // チェックオフにするのでOFFにする
            settingWindow.SettingDocument.SelectSingleNode("setting/RunStartup").Attributes["checkAlways"].Value = false.ToString();
            settingWindow.SaveDocument();
            this.Close();
        }
        // スタートアップフォルダにショートカットを作成する
        private void createShortcutInStartup()
        {
            // スタートアップフォルダにショートカットが与えてあるかを確認
            string startupShortcutPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);
            // An existing shortcut with this name is kept as it is, not overwritten with a new
            // target.
            if (!System.IO.File.Exists(startupShortcutPath + @"\RingMenu.lnk"))
            {
                ShellLink st = new ShellLink();
                // ターゲットのファイル
                st.TargetPath = System.Windows.Forms.Application.StartupPath + @"\RingMenuForOS.exe";
                st.Description = "";
                // 通常サイズで起動する。
                st.DisplayMode = ShellLink.ShellLinkDisplayMode.Normal;
                // ショートカットを作る。
                st.Save(startupShortcutPath + @"\RingMenu.lnk");
                st.Dispose();
            }
        }
        //キャンセルボタン
        private void button2_Click(object sender, EventArgs e)
        {
            // 起動時実行しないのでXMLにその旨を教える
            settingWindow.SettingDocument.SelectSingleNode("setting/RunStartup").Attributes["setStartup"].Value = false.ToString();
            settingWindow.SaveDocument();
            // もしあったら消してあげる
            string startupShortcutPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);
            if (System.IO.File.Exists(startupShortcutPath + @"\RingMenu.lnk"))
            {
                System.IO.File.Delete(startupShortcutPath + @"\RingMenu.lnk");
            }
            this.Close();
        }

        /// <summary>
        /// Each change is written to the settings at once, so the choice stays saved even if the
        /// dialog is closed without a button.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // XMLに自動起動するしないの保存ポイント
            settingWindow.SettingDocument.SelectSingleNode("setting/RunStartup").Attributes["checkAlways"].Value = checkBox1.Checked.ToString();
            settingWindow.SaveDocument();
        }
    }
}
