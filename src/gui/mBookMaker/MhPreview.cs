/*
 * A fixed-size tool window with no control box or taskbar entry that shows one picture box
 * covering its 176×208 client area; the box is a PreviewPictureBox, which has double buffering
 * turned off.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mBookMaker
{
	/// <summary>
	/// 用于显示目录图片的浮动窗口。
	/// </summary>
	public class MhPreview : System.Windows.Forms.Form
	{
		/// <summary>
		/// Public so outside code can set the image to show; it is created in InitializeComponent
		/// as a PreviewPictureBox.
		/// </summary>
		public System.Windows.Forms.PictureBox pbMhPreview;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MhPreview()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.pbMhPreview = new PreviewPictureBox();
			this.SuspendLayout();
			// 
			// pbMhPreview
			// 
			this.pbMhPreview.Location = new System.Drawing.Point(0, 0);
			this.pbMhPreview.Name = "pbMhPreview";
			this.pbMhPreview.Size = new System.Drawing.Size(176, 208);
			this.pbMhPreview.TabIndex = 0;
			this.pbMhPreview.TabStop = false;
			// 
			// MhPreview
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(176, 208);
			this.ControlBox = false;
			this.Controls.Add(this.pbMhPreview);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "MhPreview";
			this.ShowInTaskbar = false;
			this.Text = "目录图片预览";
			this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// 不用双缓冲的图片框：Mono 下双缓冲的 PictureBox 改变大小以后不再显示图片。
	/// </summary>
	internal class PreviewPictureBox : System.Windows.Forms.PictureBox
	{
		public PreviewPictureBox()
		{
			// Both flags are cleared so that neither double-buffer style stays on.
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer, false);
		}
	}
}
