namespace AppFrameWork.DebugConsole
{
    partial class DebugConsolePanel
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextDebug = new DevComponents.DotNetBar.Controls.RichTextBoxEx();
            this.SuspendLayout();
            // 
            // richTextDebug
            // 
            this.richTextDebug.BackgroundStyle.Class = "RichTextBoxBorder";
            this.richTextDebug.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.richTextDebug.Location = new System.Drawing.Point(0, 0);
            this.richTextDebug.Name = "richTextDebug";
            this.richTextDebug.Rtf = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}\r\n\\viewkind" +
                "4\\uc1\\pard\\lang2057\\f0\\fs17 richTextBoxEx1\\par\r\n}\r\n";
            this.richTextDebug.Size = new System.Drawing.Size(522, 243);
            this.richTextDebug.TabIndex = 0;
            this.richTextDebug.Text = "richTextBoxEx1";
            // 
            // DebugConsolePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.richTextDebug);
            this.Name = "DebugConsolePanel";
            this.Size = new System.Drawing.Size(522, 243);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.Controls.RichTextBoxEx richTextDebug;

    }
}
