/*
 * A Windows Forms wizard gathers book details, a cover picture and either text chapters or comic
 * image pages, then passes them to a UMD_GENEGINE object to build the output file. Several lists
 * are kept in step by index: lbChapters with the chapter bodies in iChapter, lbMhChapters with
 * MHChapterArray, and lbJpgFile with the captions in MHChapterTextArray when captions are on.
 * iType, taken from cbType, picks the normal-book path (0) or the comic path (1).
 * tabs_SelectedIndexChanged ties the pages together: it checks required fields, draws the title
 * onto the default cover, routes between the text and image pages, commits pending chapter edits,
 * and fills the check list and iChapStr that btGO_Click then uses. The cover in use is tracked by
 * iCoverFile, and a working copy at that path plus ".tmp" is created, replaced and deleted as the
 * user moves between pages and closes the form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace mBookMaker
{
	/// <summary>
	/// mBookMaker 的摘要说明。
	/// </summary>
	public class mBookMaker : System.Windows.Forms.Form
	{
		/// <summary>
		/// The page handler tells pages apart by comparing each page's Text caption, so changing a
		/// caption string also changes which branches run.
		/// </summary>
		private System.Windows.Forms.TabControl tabs;
		private System.Windows.Forms.TabPage tabInfo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tbTitle;
		private System.Windows.Forms.TextBox tbAuthor;
		private System.Windows.Forms.TextBox tbPublisher;
		private System.Windows.Forms.DateTimePicker dtpDate;
		private System.Windows.Forms.ComboBox cbGenre;
		private System.Windows.Forms.Button btOpenDir;
		private System.Windows.Forms.Label lbInfo;
		private System.Windows.Forms.TabPage tabCover;
		private System.Windows.Forms.TabPage tabText;
		private System.Windows.Forms.TabPage tabMake;
		private System.Windows.Forms.PictureBox pbPreview;
		private System.Windows.Forms.Button btSelCover;
		private System.Windows.Forms.TabPage tabAbout;
		private System.Windows.Forms.Button btDefCover;
		private System.Windows.Forms.Label lbDefCover;
		/// <summary>
		/// Item i is the title of chapter i and pairs with body iChapter[i]; a single placeholder
		/// item is shown until the first real chapter is added or selected.
		/// </summary>
		private System.Windows.Forms.ListBox lbChapters;
		private System.Windows.Forms.TextBox tbCurrChapStr;
		/// <summary>
		/// Shows the body of the selected chapter; edits reach iChapter only when the user confirms
		/// on a chapter switch or leaves the text page.
		/// </summary>
		private System.Windows.Forms.TextBox tbText;
		private System.Windows.Forms.Button btAddChap;
		private System.Windows.Forms.Button btRenChap;
		private System.Windows.Forms.Button btDelChap;
		private System.Windows.Forms.Button btAddFile;
		/// <summary>
		/// Its Visible state is the dirty flag read when switching chapters, and iModified mirrors
		/// it.
		/// </summary>
		private System.Windows.Forms.Label lbModified;
		private System.Windows.Forms.Button btPaste;
		private System.Windows.Forms.ListBox lbCheckList;
		private System.Windows.Forms.ProgressBar pbar;
		private System.Windows.Forms.Button btGO;
		private System.Windows.Forms.FolderBrowserDialog dlgOpenDir;
		private System.Windows.Forms.TextBox tbSaveTo;
		private System.Windows.Forms.Label lbAbout;
		private System.Windows.Forms.OpenFileDialog dlgOpenFile;
		private System.Windows.Forms.MainMenu mBookMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		/// <summary>
		/// The selected index becomes iType: 0 means a normal text book, 1 means a comic built from
		/// images.
		/// </summary>
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TabPage tabImage;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemExit;
		/// <summary>
		/// This box and checkUserText are kept mutually exclusive by their CheckedChanged handlers,
		/// giving three comic modes: chapters, captions, or a flat image list.
		/// </summary>
		private System.Windows.Forms.CheckBox checkUserChap;
		private System.Windows.Forms.TextBox tbMhCurrChapStr;
		/// <summary>
		/// Item i pairs with the MHChapter stored at MHChapterArray[i].
		/// </summary>
		private System.Windows.Forms.ListBox lbMhChapters;
		private System.Windows.Forms.Button btMhDelChap;
		private System.Windows.Forms.Button btMhRenChap;
		private System.Windows.Forms.Button btMhAddChap;
		private System.Windows.Forms.TextBox tbMhText;
		private System.Windows.Forms.CheckBox checkUserText;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button btJpgDel;
		private System.Windows.Forms.Button btJpgAdd;
		/// <summary>
		/// Sorted is on, so Add places a new name by sort order rather than at the end, and the
		/// parallel arrays must be inserted at the matching index.
		/// </summary>
		private System.Windows.Forms.ListBox lbJpgFile;
		private System.Windows.Forms.Button btJpgClear;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		//===== 内部类 =====

		struct MHChapter
		{
			/// <summary>
			/// A value type, so reading one out of an ArrayList yields a copy: changing ChapterStr
			/// needs a write-back, while JpgFileNameArray is a reference and its edits reach the
			/// stored chapter directly.
			/// </summary>
			public string ChapterStr;
			public ArrayList JpgFileNameArray;
		}

		//===================
	
		public mBookMaker()
		{
			// Must come first because every following line fills controls that this call creates.
			InitializeComponent();
			// Chapter bodies, one string per lbChapters item, in the same order.
			iChapter = new ArrayList(); //content of chapters
			// Filled with chapter titles only when the make page is shown for a normal book;
			// btGO_Click passes it to the generator.
			iChapStr = new ArrayList(); //output chaptures string line

			//作品类型列表设置
			GENRES = new string[] {"现代文学", "网络文学", "古代文学", "武侠小说", "外国文学", "外文原著", "生活读物", "电脑知识", "法律典籍", "科学教育", "金融财经", "体育故事", "情爱文学", "军事谋略", "历史轶闻", "地理风情", "哲学宗教", "其他类别"};

			// Setting index 0 afterwards replaces the designer's initial text with the first
			// genre.
			foreach (string i in GENRES)
			{
				cbGenre.Items.Add(i);
			}
			cbGenre.SelectedIndex = 0;

			//图书类型列表设置

			string[] TYPES = {"普通书", "漫画书"};
			foreach (string i in TYPES)
			{	cbType.Items.Add(i);
			}
			// Changing the index from -1 raises cbType_SelectedIndexChanged, so iType starts at 0.
			cbType.SelectedIndex = 0;

			//tip about text;

			lbInfo.Text = "注：以上各条最多可输入50个字，\r\n请尽量保证基本信息内容的正确性，\r\n以有利于他人使用和进行管理。\r\n";

			lbAbout.Text = "talberio\r\n\r\n随时随地  享受阅读\r\nmBookMaker Ver 1.0 \r\n\r\n手机电子图书文档制作/转换工具\r\n\r\n(C)版权所有 talberio 2005\r\n";

			//set default cover file
			iCoverFile = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "cover.jpg");

			//lbAbout center
			lbAbout.Left = (tabAbout.Width - lbAbout.Width)/2;

			//set textbox of save file

			tbSaveTo.Text = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			
			//listbox add sample
			object[] chaps = {"<添加目录标题...>"};
			// Placeholder entry; btAddChap_Click and lbChapters_SelectedIndexChanged both detect
			// it by its exact text and remove it.
			lbChapters.Items.AddRange(chaps);

			//用于显示目录图片的浮动窗口的初始化
			formMhPreview = new MhPreview();
			//用于存放每一章目录的JPG文件的队列初始化
			MHChapterArray = new ArrayList();
			//用于存放每一个图片下方说明文字内容队列初始化

			MHChapterTextArray = new ArrayList();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released on an explicit dispose; the base class then
			// disposes the form's own handle.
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
			this.tabs = new System.Windows.Forms.TabControl();
			this.tabInfo = new System.Windows.Forms.TabPage();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.btOpenDir = new System.Windows.Forms.Button();
			this.cbGenre = new System.Windows.Forms.ComboBox();
			this.dtpDate = new System.Windows.Forms.DateTimePicker();
			this.tbSaveTo = new System.Windows.Forms.TextBox();
			this.tbPublisher = new System.Windows.Forms.TextBox();
			this.tbAuthor = new System.Windows.Forms.TextBox();
			this.tbTitle = new System.Windows.Forms.TextBox();
			this.lbInfo = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tabCover = new System.Windows.Forms.TabPage();
			this.lbDefCover = new System.Windows.Forms.Label();
			this.btDefCover = new System.Windows.Forms.Button();
			this.btSelCover = new System.Windows.Forms.Button();
			this.pbPreview = new PreviewPictureBox();
			this.tabText = new System.Windows.Forms.TabPage();
			this.btPaste = new System.Windows.Forms.Button();
			this.lbModified = new System.Windows.Forms.Label();
			this.btAddFile = new System.Windows.Forms.Button();
			this.btDelChap = new System.Windows.Forms.Button();
			this.btRenChap = new System.Windows.Forms.Button();
			this.btAddChap = new System.Windows.Forms.Button();
			this.tbText = new System.Windows.Forms.TextBox();
			this.tbCurrChapStr = new System.Windows.Forms.TextBox();
			this.lbChapters = new System.Windows.Forms.ListBox();
			this.tabImage = new System.Windows.Forms.TabPage();
			this.btJpgClear = new System.Windows.Forms.Button();
			this.btJpgAdd = new System.Windows.Forms.Button();
			this.btJpgDel = new System.Windows.Forms.Button();
			this.checkUserText = new System.Windows.Forms.CheckBox();
			this.tbMhText = new System.Windows.Forms.TextBox();
			this.lbJpgFile = new System.Windows.Forms.ListBox();
			this.btMhDelChap = new System.Windows.Forms.Button();
			this.btMhRenChap = new System.Windows.Forms.Button();
			this.btMhAddChap = new System.Windows.Forms.Button();
			this.tbMhCurrChapStr = new System.Windows.Forms.TextBox();
			this.lbMhChapters = new System.Windows.Forms.ListBox();
			this.checkUserChap = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.tabMake = new System.Windows.Forms.TabPage();
			this.btGO = new System.Windows.Forms.Button();
			this.pbar = new System.Windows.Forms.ProgressBar();
			this.lbCheckList = new System.Windows.Forms.ListBox();
			this.tabAbout = new System.Windows.Forms.TabPage();
			this.lbAbout = new System.Windows.Forms.Label();
			this.dlgOpenDir = new System.Windows.Forms.FolderBrowserDialog();
			this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
			this.mBookMenu = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.tabs.SuspendLayout();
			this.tabInfo.SuspendLayout();
			this.tabCover.SuspendLayout();
			this.tabText.SuspendLayout();
			this.tabImage.SuspendLayout();
			this.tabMake.SuspendLayout();
			this.tabAbout.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			this.tabs.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabs.Controls.Add(this.tabInfo);
			this.tabs.Controls.Add(this.tabCover);
			this.tabs.Controls.Add(this.tabText);
			this.tabs.Controls.Add(this.tabImage);
			this.tabs.Controls.Add(this.tabMake);
			this.tabs.Controls.Add(this.tabAbout);
			this.tabs.Location = new System.Drawing.Point(0, 0);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.Size = new System.Drawing.Size(472, 248);
			this.tabs.TabIndex = 0;
			this.tabs.SelectedIndexChanged += new System.EventHandler(this.tabs_SelectedIndexChanged);
			// 
			// tabInfo
			// 
			this.tabInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabInfo.Controls.Add(this.cbType);
			this.tabInfo.Controls.Add(this.label7);
			this.tabInfo.Controls.Add(this.btOpenDir);
			this.tabInfo.Controls.Add(this.cbGenre);
			this.tabInfo.Controls.Add(this.dtpDate);
			this.tabInfo.Controls.Add(this.tbSaveTo);
			this.tabInfo.Controls.Add(this.tbPublisher);
			this.tabInfo.Controls.Add(this.tbAuthor);
			this.tabInfo.Controls.Add(this.tbTitle);
			this.tabInfo.Controls.Add(this.lbInfo);
			this.tabInfo.Controls.Add(this.label6);
			this.tabInfo.Controls.Add(this.label5);
			this.tabInfo.Controls.Add(this.label4);
			this.tabInfo.Controls.Add(this.label3);
			this.tabInfo.Controls.Add(this.label2);
			this.tabInfo.Controls.Add(this.label1);
			this.tabInfo.Location = new System.Drawing.Point(4, 24);
			this.tabInfo.Name = "tabInfo";
			this.tabInfo.Size = new System.Drawing.Size(464, 220);
			this.tabInfo.TabIndex = 0;
			this.tabInfo.Text = "1-基本信息";
			// 
			// cbType
			// 
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Location = new System.Drawing.Point(344, 16);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(112, 20);
			this.cbType.TabIndex = 9;
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(240, 16);
			this.label7.Name = "label7";
			this.label7.TabIndex = 1;
			this.label7.Text = "类型：";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btOpenDir
			// 
			this.btOpenDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btOpenDir.Location = new System.Drawing.Point(240, 176);
			this.btOpenDir.Name = "btOpenDir";
			this.btOpenDir.Size = new System.Drawing.Size(75, 24);
			this.btOpenDir.TabIndex = 15;
			this.btOpenDir.Text = "浏览";
			this.btOpenDir.Click += new System.EventHandler(this.btOpenDir_Click);
			// 
			// cbGenre
			// 
			this.cbGenre.Location = new System.Drawing.Point(120, 112);
			this.cbGenre.Name = "cbGenre";
			this.cbGenre.Size = new System.Drawing.Size(112, 20);
			this.cbGenre.TabIndex = 12;
			this.cbGenre.Text = "现在文学";
			// 
			// dtpDate
			// 
			this.dtpDate.Location = new System.Drawing.Point(120, 80);
			this.dtpDate.Name = "dtpDate";
			this.dtpDate.Size = new System.Drawing.Size(112, 21);
			this.dtpDate.TabIndex = 11;
			// 
			// tbSaveTo
			// 
			this.tbSaveTo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbSaveTo.Location = new System.Drawing.Point(120, 176);
			this.tbSaveTo.Name = "tbSaveTo";
			this.tbSaveTo.Size = new System.Drawing.Size(112, 21);
			this.tbSaveTo.TabIndex = 14;
			this.tbSaveTo.Text = "";
			// 
			// tbPublisher
			// 
			this.tbPublisher.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbPublisher.Location = new System.Drawing.Point(120, 144);
			this.tbPublisher.MaxLength = 50;
			this.tbPublisher.Name = "tbPublisher";
			this.tbPublisher.Size = new System.Drawing.Size(112, 21);
			this.tbPublisher.TabIndex = 13;
			this.tbPublisher.Text = "（无）";
			this.tbPublisher.Enter += new System.EventHandler(this.TB_FocusOn);
			// 
			// tbAuthor
			// 
			this.tbAuthor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbAuthor.Location = new System.Drawing.Point(120, 48);
			this.tbAuthor.MaxLength = 50;
			this.tbAuthor.Name = "tbAuthor";
			this.tbAuthor.Size = new System.Drawing.Size(112, 21);
			this.tbAuthor.TabIndex = 10;
			this.tbAuthor.Text = "（无名氏）";
			this.tbAuthor.Enter += new System.EventHandler(this.TB_FocusOn);
			// 
			// tbTitle
			// 
			this.tbTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTitle.Location = new System.Drawing.Point(120, 16);
			this.tbTitle.MaxLength = 50;
			this.tbTitle.Name = "tbTitle";
			this.tbTitle.Size = new System.Drawing.Size(112, 21);
			this.tbTitle.TabIndex = 8;
			this.tbTitle.Text = "（未命名）";
			this.tbTitle.Enter += new System.EventHandler(this.TB_FocusOn);
			// 
			// lbInfo
			// 
			this.lbInfo.Location = new System.Drawing.Point(240, 96);
			this.lbInfo.Name = "lbInfo";
			this.lbInfo.Size = new System.Drawing.Size(192, 72);
			this.lbInfo.TabIndex = 7;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 176);
			this.label6.Name = "label6";
			this.label6.TabIndex = 6;
			this.label6.Text = "保存至：";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 144);
			this.label5.Name = "label5";
			this.label5.TabIndex = 5;
			this.label5.Text = "出版发行：";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 112);
			this.label4.Name = "label4";
			this.label4.TabIndex = 4;
			this.label4.Text = "作品类型：";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 80);
			this.label3.Name = "label3";
			this.label3.TabIndex = 3;
			this.label3.Text = "出版日期：";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 48);
			this.label2.Name = "label2";
			this.label2.TabIndex = 2;
			this.label2.Text = "作者：";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "书名：";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabCover
			// 
			this.tabCover.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabCover.Controls.Add(this.lbDefCover);
			this.tabCover.Controls.Add(this.btDefCover);
			this.tabCover.Controls.Add(this.btSelCover);
			this.tabCover.Controls.Add(this.pbPreview);
			this.tabCover.Location = new System.Drawing.Point(4, 24);
			this.tabCover.Name = "tabCover";
			this.tabCover.Size = new System.Drawing.Size(464, 220);
			this.tabCover.TabIndex = 1;
			this.tabCover.Text = "2-封面图片";
			// 
			// lbDefCover
			// 
			this.lbDefCover.Location = new System.Drawing.Point(192, 120);
			this.lbDefCover.Name = "lbDefCover";
			this.lbDefCover.Size = new System.Drawing.Size(256, 80);
			this.lbDefCover.TabIndex = 2;
			// 
			// btDefCover
			// 
			this.btDefCover.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btDefCover.Location = new System.Drawing.Point(192, 80);
			this.btDefCover.Name = "btDefCover";
			this.btDefCover.Size = new System.Drawing.Size(75, 24);
			this.btDefCover.TabIndex = 1;
			this.btDefCover.Text = "缺省封面";
			this.btDefCover.Click += new System.EventHandler(this.btDefCover_Click);
			// 
			// btSelCover
			// 
			this.btSelCover.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btSelCover.Location = new System.Drawing.Point(192, 48);
			this.btSelCover.Name = "btSelCover";
			this.btSelCover.Size = new System.Drawing.Size(75, 24);
			this.btSelCover.TabIndex = 0;
			this.btSelCover.Text = "选择封面";
			this.btSelCover.Click += new System.EventHandler(this.btSelCover_Click);
			// 
			// pbPreview
			// 
			this.pbPreview.Location = new System.Drawing.Point(8, 8);
			this.pbPreview.Name = "pbPreview";
			this.pbPreview.Size = new System.Drawing.Size(176, 208);
			this.pbPreview.TabIndex = 0;
			this.pbPreview.TabStop = false;
			// 
			// tabText
			// 
			this.tabText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabText.Controls.Add(this.btPaste);
			this.tabText.Controls.Add(this.lbModified);
			this.tabText.Controls.Add(this.btAddFile);
			this.tabText.Controls.Add(this.btDelChap);
			this.tabText.Controls.Add(this.btRenChap);
			this.tabText.Controls.Add(this.btAddChap);
			this.tabText.Controls.Add(this.tbText);
			this.tabText.Controls.Add(this.tbCurrChapStr);
			this.tabText.Controls.Add(this.lbChapters);
			this.tabText.Location = new System.Drawing.Point(4, 24);
			this.tabText.Name = "tabText";
			this.tabText.Size = new System.Drawing.Size(464, 220);
			this.tabText.TabIndex = 2;
			this.tabText.Text = "3-目录内容";
			// 
			// btPaste
			// 
			this.btPaste.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btPaste.Location = new System.Drawing.Point(264, 160);
			this.btPaste.Name = "btPaste";
			this.btPaste.Size = new System.Drawing.Size(48, 24);
			this.btPaste.TabIndex = 7;
			this.btPaste.Text = "粘贴";
			this.btPaste.Click += new System.EventHandler(this.btPaste_Click);
			// 
			// lbModified
			// 
			this.lbModified.Location = new System.Drawing.Point(368, 160);
			this.lbModified.Name = "lbModified";
			this.lbModified.Size = new System.Drawing.Size(80, 23);
			this.lbModified.TabIndex = 8;
			this.lbModified.Text = "内容已经改变";
			this.lbModified.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lbModified.Visible = false;
			// 
			// btAddFile
			// 
			this.btAddFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btAddFile.Location = new System.Drawing.Point(176, 160);
			this.btAddFile.Name = "btAddFile";
			this.btAddFile.Size = new System.Drawing.Size(72, 24);
			this.btAddFile.TabIndex = 6;
			this.btAddFile.Text = "添加文件";
			this.btAddFile.Click += new System.EventHandler(this.btAddFile_Click);
			// 
			// btDelChap
			// 
			this.btDelChap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btDelChap.Location = new System.Drawing.Point(120, 184);
			this.btDelChap.Name = "btDelChap";
			this.btDelChap.Size = new System.Drawing.Size(48, 24);
			this.btDelChap.TabIndex = 4;
			this.btDelChap.Text = "删除";
			this.btDelChap.Click += new System.EventHandler(this.btDelChap_Click);
			// 
			// btRenChap
			// 
			this.btRenChap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btRenChap.Location = new System.Drawing.Point(64, 184);
			this.btRenChap.Name = "btRenChap";
			this.btRenChap.Size = new System.Drawing.Size(48, 24);
			this.btRenChap.TabIndex = 3;
			this.btRenChap.Text = "改名";
			this.btRenChap.Click += new System.EventHandler(this.btRenChap_Click);
			// 
			// btAddChap
			// 
			this.btAddChap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btAddChap.Location = new System.Drawing.Point(8, 184);
			this.btAddChap.Name = "btAddChap";
			this.btAddChap.Size = new System.Drawing.Size(48, 24);
			this.btAddChap.TabIndex = 2;
			this.btAddChap.Text = "添加";
			this.btAddChap.Click += new System.EventHandler(this.btAddChap_Click);
			// 
			// tbText
			// 
			this.tbText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbText.Location = new System.Drawing.Point(176, 8);
			this.tbText.Multiline = true;
			this.tbText.Name = "tbText";
			this.tbText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbText.Size = new System.Drawing.Size(280, 144);
			this.tbText.TabIndex = 5;
			this.tbText.Text = "";
			this.tbText.TextChanged += new System.EventHandler(this.tbText_TextChanged);
			// 
			// tbCurrChapStr
			// 
			this.tbCurrChapStr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbCurrChapStr.Location = new System.Drawing.Point(8, 152);
			this.tbCurrChapStr.MaxLength = 255;
			this.tbCurrChapStr.Name = "tbCurrChapStr";
			this.tbCurrChapStr.Size = new System.Drawing.Size(160, 21);
			this.tbCurrChapStr.TabIndex = 1;
			this.tbCurrChapStr.Text = "";
			// 
			// lbChapters
			// 
			this.lbChapters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbChapters.ItemHeight = 12;
			this.lbChapters.Location = new System.Drawing.Point(8, 8);
			this.lbChapters.Name = "lbChapters";
			this.lbChapters.Size = new System.Drawing.Size(160, 146);
			this.lbChapters.TabIndex = 0;
			this.lbChapters.SelectedIndexChanged += new System.EventHandler(this.lbChapters_SelectedIndexChanged);
			// 
			// tabImage
			// 
			this.tabImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabImage.Controls.Add(this.btJpgClear);
			this.tabImage.Controls.Add(this.btJpgAdd);
			this.tabImage.Controls.Add(this.btJpgDel);
			this.tabImage.Controls.Add(this.checkUserText);
			this.tabImage.Controls.Add(this.tbMhText);
			this.tabImage.Controls.Add(this.lbJpgFile);
			this.tabImage.Controls.Add(this.btMhDelChap);
			this.tabImage.Controls.Add(this.btMhRenChap);
			this.tabImage.Controls.Add(this.btMhAddChap);
			this.tabImage.Controls.Add(this.tbMhCurrChapStr);
			this.tabImage.Controls.Add(this.lbMhChapters);
			this.tabImage.Controls.Add(this.checkUserChap);
			this.tabImage.Controls.Add(this.button1);
			this.tabImage.Controls.Add(this.button2);
			this.tabImage.Location = new System.Drawing.Point(4, 24);
			this.tabImage.Name = "tabImage";
			this.tabImage.Size = new System.Drawing.Size(464, 220);
			this.tabImage.TabIndex = 5;
			this.tabImage.Text = "3-目录图片";
			// 
			// btJpgClear
			// 
			this.btJpgClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btJpgClear.Location = new System.Drawing.Point(304, 97);
			this.btJpgClear.Name = "btJpgClear";
			this.btJpgClear.Size = new System.Drawing.Size(48, 24);
			this.btJpgClear.TabIndex = 15;
			this.btJpgClear.Text = "清除";
			this.btJpgClear.Click += new System.EventHandler(this.btJpgClear_Click);
			// 
			// btJpgAdd
			// 
			this.btJpgAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btJpgAdd.Location = new System.Drawing.Point(192, 96);
			this.btJpgAdd.Name = "btJpgAdd";
			this.btJpgAdd.Size = new System.Drawing.Size(48, 24);
			this.btJpgAdd.TabIndex = 14;
			this.btJpgAdd.Text = "添加";
			this.btJpgAdd.Click += new System.EventHandler(this.btJpgAdd_Click);
			// 
			// btJpgDel
			// 
			this.btJpgDel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btJpgDel.Location = new System.Drawing.Point(248, 96);
			this.btJpgDel.Name = "btJpgDel";
			this.btJpgDel.Size = new System.Drawing.Size(48, 24);
			this.btJpgDel.TabIndex = 13;
			this.btJpgDel.Text = "删除";
			this.btJpgDel.Click += new System.EventHandler(this.btJpgDel_Click);
			// 
			// checkUserText
			// 
			this.checkUserText.Location = new System.Drawing.Point(104, 8);
			this.checkUserText.Name = "checkUserText";
			this.checkUserText.Size = new System.Drawing.Size(88, 24);
			this.checkUserText.TabIndex = 12;
			this.checkUserText.Text = "使用文字→";
			this.checkUserText.CheckedChanged += new System.EventHandler(this.checkUserText_CheckedChanged);
			// 
			// tbMhText
			// 
			this.tbMhText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbMhText.Enabled = false;
			this.tbMhText.Location = new System.Drawing.Point(192, 8);
			this.tbMhText.MaxLength = 255;
			this.tbMhText.Multiline = true;
			this.tbMhText.Name = "tbMhText";
			this.tbMhText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbMhText.Size = new System.Drawing.Size(264, 80);
			this.tbMhText.TabIndex = 11;
			this.tbMhText.Text = "";
			this.tbMhText.TextChanged += new System.EventHandler(this.tbMhText_TextChanged);
			// 
			// lbJpgFile
			// 
			this.lbJpgFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbJpgFile.ItemHeight = 12;
			this.lbJpgFile.Location = new System.Drawing.Point(192, 120);
			this.lbJpgFile.Name = "lbJpgFile";
			this.lbJpgFile.Size = new System.Drawing.Size(264, 98);
			this.lbJpgFile.Sorted = true;
			this.lbJpgFile.TabIndex = 10;
			this.lbJpgFile.SelectedIndexChanged += new System.EventHandler(this.lbJpgFile_SelectedIndexChanged);
			// 
			// btMhDelChap
			// 
			this.btMhDelChap.Enabled = false;
			this.btMhDelChap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btMhDelChap.Location = new System.Drawing.Point(120, 192);
			this.btMhDelChap.Name = "btMhDelChap";
			this.btMhDelChap.Size = new System.Drawing.Size(48, 24);
			this.btMhDelChap.TabIndex = 9;
			this.btMhDelChap.Text = "删除";
			this.btMhDelChap.Click += new System.EventHandler(this.btMhDelChap_Click);
			// 
			// btMhRenChap
			// 
			this.btMhRenChap.Enabled = false;
			this.btMhRenChap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btMhRenChap.Location = new System.Drawing.Point(64, 192);
			this.btMhRenChap.Name = "btMhRenChap";
			this.btMhRenChap.Size = new System.Drawing.Size(48, 24);
			this.btMhRenChap.TabIndex = 8;
			this.btMhRenChap.Text = "改名";
			this.btMhRenChap.Click += new System.EventHandler(this.btMhRenChap_Click);
			// 
			// btMhAddChap
			// 
			this.btMhAddChap.Enabled = false;
			this.btMhAddChap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btMhAddChap.Location = new System.Drawing.Point(8, 192);
			this.btMhAddChap.Name = "btMhAddChap";
			this.btMhAddChap.Size = new System.Drawing.Size(48, 24);
			this.btMhAddChap.TabIndex = 7;
			this.btMhAddChap.Text = "添加";
			this.btMhAddChap.Click += new System.EventHandler(this.btMhAddChap_Click);
			// 
			// tbMhCurrChapStr
			// 
			this.tbMhCurrChapStr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbMhCurrChapStr.Enabled = false;
			this.tbMhCurrChapStr.Location = new System.Drawing.Point(8, 168);
			this.tbMhCurrChapStr.MaxLength = 255;
			this.tbMhCurrChapStr.Name = "tbMhCurrChapStr";
			this.tbMhCurrChapStr.Size = new System.Drawing.Size(176, 21);
			this.tbMhCurrChapStr.TabIndex = 6;
			this.tbMhCurrChapStr.Text = "";
			// 
			// lbMhChapters
			// 
			this.lbMhChapters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbMhChapters.Enabled = false;
			this.lbMhChapters.ItemHeight = 12;
			this.lbMhChapters.Location = new System.Drawing.Point(8, 32);
			this.lbMhChapters.Name = "lbMhChapters";
			this.lbMhChapters.Size = new System.Drawing.Size(176, 134);
			this.lbMhChapters.TabIndex = 5;
			this.lbMhChapters.SelectedIndexChanged += new System.EventHandler(this.lbMhChapters_SelectedIndexChanged);
			// 
			// checkUserChap
			// 
			this.checkUserChap.Location = new System.Drawing.Point(8, 8);
			this.checkUserChap.Name = "checkUserChap";
			this.checkUserChap.Size = new System.Drawing.Size(88, 24);
			this.checkUserChap.TabIndex = 0;
			this.checkUserChap.Text = "使用目录↓";
			this.checkUserChap.CheckedChanged += new System.EventHandler(this.checkUserChap_CheckedChanged);
			// 
			// button1
			// 
			this.button1.Enabled = false;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(120, 192);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(48, 24);
			this.button1.TabIndex = 9;
			this.button1.Text = "删除";
			// 
			// button2
			// 
			this.button2.Enabled = false;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(8, 192);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(48, 24);
			this.button2.TabIndex = 7;
			this.button2.Text = "添加";
			// 
			// tabMake
			// 
			this.tabMake.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabMake.Controls.Add(this.btGO);
			this.tabMake.Controls.Add(this.pbar);
			this.tabMake.Controls.Add(this.lbCheckList);
			this.tabMake.Location = new System.Drawing.Point(4, 24);
			this.tabMake.Name = "tabMake";
			this.tabMake.Size = new System.Drawing.Size(464, 220);
			this.tabMake.TabIndex = 3;
			this.tabMake.Text = "4-确认制作";
			// 
			// btGO
			// 
			this.btGO.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btGO.Location = new System.Drawing.Point(184, 184);
			this.btGO.Name = "btGO";
			this.btGO.Size = new System.Drawing.Size(72, 24);
			this.btGO.TabIndex = 2;
			this.btGO.Text = "开始制作";
			this.btGO.Click += new System.EventHandler(this.btGO_Click);
			// 
			// pbar
			// 
			this.pbar.Location = new System.Drawing.Point(8, 152);
			this.pbar.Name = "pbar";
			this.pbar.Size = new System.Drawing.Size(448, 23);
			this.pbar.TabIndex = 1;
			// 
			// lbCheckList
			// 
			this.lbCheckList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbCheckList.ItemHeight = 12;
			this.lbCheckList.Location = new System.Drawing.Point(8, 8);
			this.lbCheckList.Name = "lbCheckList";
			this.lbCheckList.Size = new System.Drawing.Size(448, 146);
			this.lbCheckList.TabIndex = 0;
			// 
			// tabAbout
			// 
			this.tabAbout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabAbout.Controls.Add(this.lbAbout);
			this.tabAbout.Location = new System.Drawing.Point(4, 24);
			this.tabAbout.Name = "tabAbout";
			this.tabAbout.Size = new System.Drawing.Size(464, 220);
			this.tabAbout.TabIndex = 4;
			this.tabAbout.Text = "关于";
			// 
			// lbAbout
			// 
			this.lbAbout.Location = new System.Drawing.Point(8, 8);
			this.lbAbout.Name = "lbAbout";
			this.lbAbout.Size = new System.Drawing.Size(448, 208);
			this.lbAbout.TabIndex = 0;
			this.lbAbout.Text = "label7";
			this.lbAbout.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// mBookMenu
			// 
			this.mBookMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem5,
																					  this.menuItem7});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2,
																					  this.menuItem3,
																					  this.menuItemExit});
			this.menuItem1.Text = "文件(&F)";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "打开(&O)";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "保存(&S)";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 2;
			this.menuItemExit.Text = "退出(&E)";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem6});
			this.menuItem5.Text = "反编译(&U)";
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 0;
			this.menuItem6.Text = "打开(&O)";
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 2;
			this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemAbout});
			this.menuItem7.Text = "帮助(&H)";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 0;
			this.menuItemAbout.Text = "关于(&A)";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// mBookMaker
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(472, 245);
			this.Controls.Add(this.tabs);
			this.Menu = this.mBookMenu;
			this.Name = "mBookMaker";
			this.Text = "mBook制作工具";
			this.Closed += new System.EventHandler(this.mBookMaker_Closed);
			this.tabs.ResumeLayout(false);
			this.tabInfo.ResumeLayout(false);
			this.tabCover.ResumeLayout(false);
			this.tabText.ResumeLayout(false);
			this.tabImage.ResumeLayout(false);
			this.tabMake.ResumeLayout(false);
			this.tabAbout.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until the main form closes.
			Application.Run(new mBookMaker());
		}

		/// <summary>
		/// Shared Enter handler for the title, author and publisher boxes: it finds the focused
		/// box, selects its text, and clears it only when it still holds that box's default text,
		/// so a value the user typed stays selected for overtyping.
		/// </summary>
		private void TB_FocusOn(object sender, System.EventArgs e)
		{
			if (tbTitle.Focused)
			{
				tbTitle.SelectAll();

				if (tbTitle.SelectedText == "（未命名）")
				{
					tbTitle.Clear();
				}
			}

			if (tbAuthor.Focused)
			{
				tbAuthor.SelectAll();

				if (tbAuthor.SelectedText == "（无名氏）")
				{
					tbAuthor.Clear();
				}
			}
			
			if (tbPublisher.Focused)
			{
				tbPublisher.SelectAll();

				if (tbPublisher.SelectedText == "（无）")
				{
					tbPublisher.Clear();
				}
			}
		}

		/// <summary>
		/// The chosen folder becomes the save location given to the generator and shown in the
		/// default-cover label.
		/// </summary>
		private void btOpenDir_Click(object sender, System.EventArgs e)
		{
			if (dlgOpenDir.ShowDialog()==DialogResult.OK)
			{
				tbSaveTo.Text = dlgOpenDir.SelectedPath;
			}
		}

		//===================================================================
		private int iTotalLen;
		/// <summary>
		/// Chapter titles handed to the generator; cleared on every page change and rebuilt only on
		/// the make page.
		/// </summary>
		private ArrayList iChapStr;
		/// <summary>
		/// Path of the cover in use; the file at this path with ".tmp" appended is the working
		/// copy.
		/// </summary>
		private string iCoverFile;
		/// <summary>
		/// The default cover with the title drawn on it; its rendered image is what gets saved to
		/// the .tmp file.
		/// </summary>
		private Image myCover;
		//===================================================================

		private void tabs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Length and title list are rebuilt from scratch each time a page is shown, so stale
			// totals never carry over.
			iTotalLen = 0;
			iChapStr.Clear();

			//check the values of information sheet
			if (tabs.TabPages[tabs.SelectedIndex].Text != "1-基本信息")
			{
				// Setting SelectedIndex raises this handler again for the info page before the
				// message appears, and the outer call then continues with page 0 selected.
				if (tbTitle.Text.Length <= 0)
				{
					tabs.SelectedIndex = 0;
					MessageBox.Show("请填写书名！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}

				if (tbAuthor.Text.Length <= 0)
				{
					tabs.SelectedIndex = 0;
					MessageBox.Show("请填写作者！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}

			//draw cover text
			if (tabs.TabPages[tabs.SelectedIndex].Text == "2-封面图片")
			{
				// Dropping the old working copy forces the default cover to be redrawn with the
				// current title.
				if (File.Exists(iCoverFile + ".tmp"))
				{
					File.Delete(iCoverFile + ".tmp");
				}

				// Only the default cover gets the title drawn on it; a user-chosen cover is copied
				// unchanged.
				if (iCoverFile == (Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "cover.jpg")))
				{
					myCover = Image.FromFile(iCoverFile);
				
					Graphics g = Graphics.FromImage(myCover);
					ArrayList myStrList = new ArrayList();
					Font myFont = new Font("宋体", 16);
					string myStr = "";
				
					// Greedy line wrap: characters are added one at a time and the string is
					// measured; once it is wider than 150 px, the text before the last character
					// becomes a line and a new line starts with that character. For example, if
					// adding "G" to "ABCDEF" gives a width of 155, "ABCDEF" is stored and "G"
					// starts the next line.
					for (int i = 0; i < tbTitle.Text.Length; i++)
					{
						myStr = myStr + tbTitle.Text.Substring(i, 1);
					
						SizeF mySize = g.MeasureString(myStr, myFont);
					
						if ((int)mySize.Width > 150)
						{
							myStrList.Add(myStr.Substring(0, myStr.Length - 1));
							myStr = tbTitle.Text.Substring(i, 1);
						}
					}
					// Stores the final partial line; an empty title leaves a single empty line.
					myStrList.Add(myStr);

					for (int i = 0; i < myStrList.Count; i++)
					{
						SizeF mySize = g.MeasureString((string)myStrList[i], myFont);
						g.DrawString((string)myStrList[i], myFont, Brushes.White, (176 - mySize.Width)/2, 30 + (myFont.Height + 3) * i);
					}

					g.ReleaseHdc(g.GetHdc());
				
					// The preview loads its own copy of the file and repeats the drawing, so it
					// shows the same text without sharing myCover.
					pbPreview.Image = Image.FromFile(iCoverFile);
					Graphics g1 = Graphics.FromImage(pbPreview.Image);
				
					for (int j = 0; j < myStrList.Count; j++)
					{
						SizeF mySize = g1.MeasureString((string)myStrList[j], myFont);
						g1.DrawString((string)myStrList[j], myFont, Brushes.White, (176 - mySize.Width)/2, 30 + (myFont.Height + 3) *j);
					}
					
					g1.ReleaseHdc(g1.GetHdc());
				
					// The titled image is written as JPEG to the working-copy path.
					myCover.Save(iCoverFile + ".tmp", System.Drawing.Imaging.ImageFormat.Jpeg);

					// With a trailing backslash, GetDirectoryName strips it, so "C:\out\" and
					// "C:\out" both produce "C:\out\<title>.jpg" in the label.
					if (tbSaveTo.Text.EndsWith("\\"))
					{
						string[] L = {"您的缺省封面保存在：\n", Path.GetDirectoryName(tbSaveTo.Text), "\\", tbTitle.Text, ".jpg"};		
						lbDefCover.Text = string.Concat(L);
					}
					else
					{
						string[] L = {"您的缺省封面保存在：\n", tbSaveTo.Text, "\\", tbTitle.Text, ".jpg"};		
						lbDefCover.Text = string.Concat(L);
					}
				}

				else if(!File.Exists(iCoverFile + ".tmp"))
				{
					// A custom cover is copied once to the working path, overwriting any older
					// copy.
					File.Copy(iCoverFile, iCoverFile + ".tmp", true);
				}
			}

			// Routes the third step by book type; assigning SelectedTab to a different page raises
			// this handler again for that page.
			if (iType == 0 & tabs.SelectedTab == tabText)
			{
				//设置普通书目录内容页面为当前页面
				tabs.SelectedTab = tabText;
			}
			else if (iType == 1 & tabs.SelectedTab == tabText)
			{
				tabs.SelectedTab = tabImage;

				System.Windows.Forms.MessageBox.Show("漫画书不设计目录内容，\n设计目录图片", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

			}

			if (iType == 0 & tabs.SelectedTab == tabImage)
			{
				//设置普通书目录内容页面为当前页面
				tabs.SelectedTab = tabText;

				System.Windows.Forms.MessageBox.Show("普通书不设计目录图片，\n设计目录内容", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			//设置漫画书目录图片页面为当前页面
			else if (iType == 1 & tabs.SelectedTab == tabImage)
			{
				
				tabs.SelectedTab = tabImage;
			}

			//如果选中“3-目录图片”那么显示浮动目录预览窗口
			if (tabs.TabPages[tabs.SelectedIndex].Text == "3-目录图片")
			{
				// The floating picture preview is visible only while the image page is selected.
				formMhPreview.Show();
			}
				//否则不显示窗口
			else
			{
				formMhPreview.Hide();
			}

			//choose modify value

			if (tabs.TabPages[tabs.SelectedIndex].Text != "3-目录内容")
			{
				// Leaving the text page with unsaved edits stores the text box content into the
				// selected chapter, so the check list and the generator see it.
				if (lbChapters.SelectedIndex >= 0 && lbChapters.SelectedIndex < iChapter.Count && iModified)
				{
					iChapter[lbChapters.SelectedIndex] = tbText.Text;
					iModified = false;
				}
			}

			//hide or show tip about Modified on the text texbox

			if (tabs.TabPages[tabs.SelectedIndex].Text == "3-目录内容")
			{
				lbModified.Visible = iModified;
			}

			
			//give a list sheet of information before make book

			if (tabs.TabPages[tabs.SelectedIndex].Text == "4-确认制作")
			{

				// If the cover page was never visited, no working copy exists yet, so the default
				// cover is titled here using the same steps.
				if (!File.Exists(iCoverFile + ".tmp") && iCoverFile == (Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "cover.jpg")))
				{
					myCover = Image.FromFile(iCoverFile);
				
					Graphics g = Graphics.FromImage(myCover);
					ArrayList myStrList = new ArrayList();
					Font myFont = new Font("宋体", 16);
					string myStr = "";
				
					for (int i = 0; i < tbTitle.Text.Length; i++)
					{
						myStr = myStr + tbTitle.Text.Substring(i, 1);
					
						SizeF mySize = g.MeasureString(myStr, myFont);
					
						if ((int)mySize.Width > 150)
						{
							myStrList.Add(myStr.Substring(0, myStr.Length - 1));
							myStr = tbTitle.Text.Substring(i, 1);
						}
					}
					myStrList.Add(myStr);

					for (int i = 0; i < myStrList.Count; i++)
					{
						SizeF mySize = g.MeasureString((string)myStrList[i], myFont);
						g.DrawString((string)myStrList[i], myFont, Brushes.White, (176 - mySize.Width)/2, 30 + (myFont.Height + 3) * i);
					}

					g.ReleaseHdc(g.GetHdc());
				
					pbPreview.Image = Image.FromFile(iCoverFile);
					Graphics g1 = Graphics.FromImage(pbPreview.Image);
				
					for (int j = 0; j < myStrList.Count; j++)
					{
						SizeF mySize = g1.MeasureString((string)myStrList[j], myFont);
						g1.DrawString((string)myStrList[j], myFont, Brushes.White, (176 - mySize.Width)/2, 30 + (myFont.Height + 3) *j);
					}
					
					g1.ReleaseHdc(g1.GetHdc());
				
					myCover.Save(iCoverFile + ".tmp", System.Drawing.Imaging.ImageFormat.Jpeg);

					if (tbSaveTo.Text.EndsWith("\\"))
					{
						string[] L = {"您的缺省封面保存在：\n", Path.GetDirectoryName(tbSaveTo.Text), "\\", tbTitle.Text, ".jpg"};		
						lbDefCover.Text = string.Concat(L);
					}
					else
					{
						string[] L = {"您的缺省封面保存在：\n", tbSaveTo.Text, "\\", tbTitle.Text, ".jpg"};		
						lbDefCover.Text = string.Concat(L);
					}
				}


				// The check list is rebuilt from the current form state on every visit.
				lbCheckList.Items.Clear();
				//图书类型名称
				if (iType == 0)
				{
				lbCheckList.Items.Add(string.Format("图书类型：普通书"));
				}
				else if (iType == 1)
				{
					lbCheckList.Items.Add(string.Format("图书类型：漫画书"));
				}
				
				lbCheckList.Items.Add(" ");
				lbCheckList.Items.Add(string.Format("书名标题：{0}", tbTitle.Text));
				lbCheckList.Items.Add(string.Format("作　　者：{0}", tbAuthor.Text));
				lbCheckList.Items.Add(string.Format("出版日期：{0}", dtpDate.Text));
				lbCheckList.Items.Add(string.Format("体裁类型：{0}", cbGenre.Text));
				lbCheckList.Items.Add(string.Format("出版发行：{0}", tbPublisher.Text));

				if (File.Exists(iCoverFile))
				{
					lbCheckList.Items.Add(string.Format("封面文件：{0}", iCoverFile));
				}
				else
				{
					lbCheckList.Items.Add(string.Format("封面文件：（无）"));
				}
				lbCheckList.Items.Add(" ");

				if (iType == 0)
				{
				lbCheckList.Items.Add(string.Format("章节目录：共（{0}）个", lbChapters.Items.Count));

				iTotalLen = 0;
				
				if (lbChapters.Items.Count > 0 && iChapter.Count > 0)
				{
					for (int i = 0; i < lbChapters.Items.Count; i++)
					{
						// Sizes assume two bytes per character, and the total adds one extra
						// character per chapter: bodies of 100 and 50 characters show 200 and 100
						// bytes, with a total of (101 + 51) × 2 = 304.
						lbCheckList.Items.Add(string.Format("第{0}章：（长度：{1} 字节）", i + 1, ((string)iChapter[i]).Length * 2));
						iTotalLen += (((string)iChapter[i]).Length + 1) * 2;

						// This is the only place iChapStr gets its titles, which is why the make
						// page must be shown before btGO_Click runs.
						iChapStr.Add(lbChapters.Items[i]);

						lbCheckList.Items.Add(string.Format("　　　　标题：{0}", lbChapters.Items[i]));
					}
					
				}
				lbCheckList.Items.Add(" ");
				lbCheckList.Items.Add(string.Format("内容总长：{0} 字节", iTotalLen));
				lbCheckList.Items.Add(" ");
				lbCheckList.Items.Add("准备制作...");
				lbCheckList.Items.Add(" ");
				}
				else if (iType == 1)
				{
					//如果选中设置章节目录
					if (checkUserChap.Checked)
					{
						lbCheckList.Items.Add(string.Format("章节目录：共（{0}）个", lbMhChapters.Items.Count));

						iTotalLen = 0;

						if (lbMhChapters.Items.Count > 0 && MHChapterArray.Count > 0)
						{
							for (int i = 0; i < lbMhChapters.Items.Count; i++)
							{
								// Entry i of MHChapterArray is read for list item i, relying on
								// the two staying the same length.
								MHChapter mh = (MHChapter)MHChapterArray[i];
								lbCheckList.Items.Add(string.Format("第{0}章：（共有：{1} 个图片）", i + 1, mh.JpgFileNameArray.Count));
								lbCheckList.Items.Add(string.Format("　　　　标题：{0}", mh.ChapterStr));
							}
						}

					}
					else
					{
						// Without chapters, only the number of images in the current list is
						// reported.
						lbCheckList.Items.Add(string.Format("无章节目录：共有{0} 个图片", lbJpgFile.Items.Count));
					}

					lbCheckList.Items.Add("准备制作...");
					lbCheckList.Items.Add(" ");
				}
				

			}
		}
		


		//select cover
		private void btSelCover_Click(object sender, System.EventArgs e)
		{

			// Removes the working copy of the previous cover before a new one is chosen.
			if (File.Exists(iCoverFile + ".tmp"))
			{
				File.Delete(iCoverFile + ".tmp");
			}
			
			dlgOpenFile.Filter = "封面文件(*.jpg)|*.jpg";

			// Reopens the file dialog until the chosen file is under 16 × 1024 = 16384 bytes or
			// the user cancels; a 20,000-byte file is rejected with a message.
			while (true)
			{
				if (dlgOpenFile.ShowDialog() == DialogResult.OK)
				{
					iCoverFile = dlgOpenFile.FileName;
				
					FileStream iFile = File.OpenRead(dlgOpenFile.FileName);
					
					if (iFile.Length < 16 * 1024)
					{
						iFile.Close();
						break;
					}
					else
					{
						iFile.Close();

						MessageBox.Show("您指定的封面文件过大！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

						continue;
					}
				}
				else
				{
					return;
				}
			}
			
			
			// The working copy is refreshed from the accepted file.
			File.Copy(iCoverFile, (iCoverFile + ".tmp"), true);

			// The preview takes the image's size, capped at 176 × 208, the same size the default
			// cover area uses.
			pbPreview.Image = Image.FromFile(iCoverFile);
			pbPreview.Width = pbPreview.Image.Width;
			pbPreview.Height = pbPreview.Image.Height;

			if (pbPreview.Width > 176)
			{
				pbPreview.Width = 176;
			}
			if (pbPreview.Height > 208)
			{
				pbPreview.Height = 208;
			}
			

		}

		//use default cover
		private void btDefCover_Click(object sender, System.EventArgs e)
		{
			
			// Restores the default cover path and the full preview size.
			iCoverFile = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "cover.jpg");

			if (pbPreview.Width < 176)
			{
				pbPreview.Width = 176;
			}
			if (pbPreview.Height < 208)
			{
				pbPreview.Height = 208;
			}

			// Calling the page handler directly runs its cover-page branch, because the cover page
			// is still selected, and redraws the title.
			tabs_SelectedIndexChanged(sender, e);

		}

		//add chapter
		private void btAddChap_Click(object sender, System.EventArgs e)
		{
			// The placeholder is dropped before validation, so even a rejected add removes it.
			if (lbChapters.Items.Count == 1 && (string)lbChapters.Items[0] == "<添加目录标题...>")
			{
				lbChapters.Items.Clear();
			}
				
			// Rejects an empty title or the placeholder text typed back in.
			if (tbCurrChapStr.Text == "<添加目录标题...>" || tbCurrChapStr.Text.Length <= 0)
			{
				MessageBox.Show("您输入的标题不合法！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				tbCurrChapStr.Focus();
				tbCurrChapStr.SelectAll();
				return;
			}

			// Appends when nothing is selected, otherwise inserts after the selection; iChapter
			// gets an empty body at the same index so both lists stay aligned.
			if (lbChapters.Items.Count == 0 || lbChapters.SelectedIndex < 0)
			{
				lbChapters.Items.Add(tbCurrChapStr.Text);
				iChapter.Add("");
			}
			else
			{
				lbChapters.Items.Insert(lbChapters.SelectedIndex + 1, tbCurrChapStr.Text);
				iChapter.Insert(lbChapters.SelectedIndex + 1, "");
			}

			// Moving the selection raises lbChapters_SelectedIndexChanged, which loads the new
			// chapter's empty body; with no prior selection, -1 + 1 selects item 0.
			if (lbChapters.Items.Count > lbChapters.SelectedIndex + 1)
			{
				lbChapters.SelectedIndex += 1;
			}
			
			tbText.Text = "";
			tbCurrChapStr.Text = "";
		}


		//modifi chapter
		private void btRenChap_Click(object sender, System.EventArgs e)
		{
			// Only the title changes; the body in iChapter stays in place.
			if (lbChapters.SelectedIndex >= 0 &&lbChapters.SelectedIndex < lbChapters.Items.Count)
			{
				lbChapters.Items[lbChapters.SelectedIndex] = tbCurrChapStr.Text;
			}
		}

		//delete chapter
		private void btDelChap_Click(object sender, System.EventArgs e)
		{
			// Removes the entry from both parallel lists and reselects a neighbouring chapter.
			if (lbChapters.SelectedIndex >= 0 &&lbChapters.SelectedIndex < lbChapters.Items.Count)
			{
				int myIndex = lbChapters.SelectedIndex;

				//unsaved changes go with the deleted chapter
				lbModified.Visible = false;

				lbChapters.Items.RemoveAt(myIndex);
				iChapter.RemoveAt(myIndex);

				// With 3 items, deleting index 1 leaves 2 ≤ 2, so the last item (index 1) is
				// selected; deleting index 0 leaves 2 > 1, so index 0, the former second item, is
				// selected.
				if (lbChapters.Items.Count <= myIndex + 1)
				{
					lbChapters.SelectedIndex = lbChapters.Items.Count - 1;

					return;
				}
				else
				{
					lbChapters.SelectedIndex = myIndex;
				}

			}
		}
		
		//add content file from a text file
		private void btAddFile_Click(object sender, System.EventArgs e)
		{
			dlgOpenFile.Filter = "文本文件(*.txt)|*.txt";

			dlgOpenFile.Multiselect = false;

			if (dlgOpenFile.ShowDialog() == DialogResult.OK)
			{
				tbText.Clear();

				// The buffer is sized to the whole file, and the first two bytes are read to look
				// for the UTF-16 little-endian byte order mark FF FE.
				FileStream myFile = new FileStream(dlgOpenFile.FileName, FileMode.Open);

				byte[] myRead = new byte[myFile.Length];

				myFile.Read(myRead, 0, 2);

				// With the mark, the remaining bytes are read as UTF-16 from the start of the
				// buffer, leaving the mark out.
				if (myRead[0] == 0xFF && myRead[1] == 0xFE)
				{
					myFile.Read(myRead, 0, myRead.Length);
				}
				else
				{
					// Without the mark, the file is re-read from the start and converted from the
					// system's default code page to UTF-16.
					myFile.Seek(0, SeekOrigin.Begin);
					myFile.Read(myRead, 0, myRead.Length);

					myRead = Encoding.Convert(Encoding.Default, Encoding.Unicode, myRead);
				}

				tbText.Text = Encoding.Unicode.GetString(myRead);

				// Assigning Text resets Modified, so it is set again and the change handler is
				// called by hand to show the dirty flag.
				tbText.Modified = true;

				tbText_TextChanged(sender, e);

				myFile.Close();
			}
		}

		//paste the clipboard text to text textbox
		private void btPaste_Click(object sender, System.EventArgs e)
		{
			// Clears any selected text first, then inserts the clipboard text at the caret.
			IDataObject mData = Clipboard.GetDataObject();

			if (mData.GetDataPresent(DataFormats.Text))
			{
				if (tbText.SelectionLength > 0)
				{
					tbText.SelectedText = "";
				}
				
				tbText.Text = tbText.Text.Insert(tbText.SelectionStart, (string)mData.GetData(DataFormats.Text));

				// As in btAddFile_Click, replacing Text clears Modified, so it is restored before
				// the dirty flag is recomputed.
				tbText.Modified = true;

				tbText_TextChanged(tbText, e);
			}
		}

		//====================
		//Book Contents
		private ArrayList iChapter;
		/// <summary>
		/// Mirrors lbModified.Visible; true means tbText holds edits not yet stored in iChapter.
		/// </summary>
		private bool iModified;
		private string[] GENRES;
		/// <summary>
		/// Index of the chapter whose body tbText currently holds, used to save edits into the
		/// right slot when the selection moves.
		/// </summary>
		private int iLastSelected;
		/// <summary>
		/// 0 for a normal book, 1 for a comic, copied from cbType.
		/// </summary>
		private int iType;
		//====================

		private void tbText_TextChanged(object sender, System.EventArgs e)
		{
			//text modified label show

			if (tbText.Modified)
			{
				lbModified.Visible = true;
				
			}
			else
			{
				lbModified.Visible = false;
				
				
			}

			// Keeps the field and the label in agreement so later checks can use either one.
			iModified = lbModified.Visible;

		}

		private void lbChapters_SelectedIndexChanged(object sender, System.EventArgs e)
		{

			// On switching to a different chapter with edits pending, the user is asked whether to
			// store them into the previously shown chapter before its body is replaced.
			if (lbChapters.SelectedIndex >= 0 && lbChapters.SelectedIndex < lbChapters.Items.Count && lbModified.Visible && (iLastSelected != lbChapters.SelectedIndex))
			{
				if (MessageBox.Show(string.Format("目录标题：{0}\r\n内容已经被修改，是否保存？", lbChapters.Items[iLastSelected]), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
				   iChapter[iLastSelected] = tbText.Text;
				}
			}
					
			
			//if user select sample string
			iLastSelected = lbChapters.SelectedIndex;

			// Selecting the placeholder moves its text into the title box for editing and empties
			// the list.
			if (lbChapters.Items.Count == 1 && (string)lbChapters.Items[0] == "<添加目录标题...>")
			{
				tbCurrChapStr.Text = (string)lbChapters.SelectedItem;
				tbCurrChapStr.Focus();
				tbCurrChapStr.SelectAll();
				lbChapters.Items.Clear();
				return;
			}

			// Loads the chosen chapter's title and body and clears the dirty state, because the
			// box now matches iChapter.
			if (iChapter.Count > lbChapters.SelectedIndex && lbChapters.SelectedIndex >= 0)
			{
				tbText.Text = (string)iChapter[lbChapters.SelectedIndex];

				tbCurrChapStr.Text = (string)lbChapters.Items[lbChapters.SelectedIndex];

				lbModified.Visible = false;

				iModified = false;
			}
		}

		//MY BOOK

		private void btGO_Click(object sender, System.EventArgs e)
		{
			string mResult;

			//取得出版日期给白象格式UMD准备
			string year=dtpDate.Value.Year.ToString();
			string month=dtpDate.Value.Month.ToString();
			string day=dtpDate.Value.Day.ToString();


			//创建一个生成引擎对象给白象格式UMD准备
			UMD_GENEGINE theGen = new UMD_GENEGINE();

			//取得随机出来的序列号用于UMD书籍的加密
			System.Random ran = new Random();
			// Next excludes its upper bound, so the value falls between 100000001 and 999999999
			// and changes on each build.
			int myRandomInt=ran.Next(100000001,1000000000);

			//判断选择的是生成普通书
			if (iType == 0)
			{

			//初始化普通书生成引擎为白象格式UMD做准备
			
				if (!theGen.Initialize(tbTitle.Text, tbAuthor.Text, year, month, day, cbGenre.Text, tbPublisher.Text, "DIY_GENERATED", iCoverFile, myRandomInt, tbSaveTo.Text, ref iChapter, ref iChapStr, out mResult))
			{
				MessageBox.Show("初始化生成引擎错误：\n" + mResult, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
				
				//开始普通书生成引擎为白象格式UMD做准备
				if (theGen.Make(ref pbar, out mResult))
				{
				MessageBox.Show("制作成功!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					MessageBox.Show("生成文件错误：\n" + mResult, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}

			}
			//如果选择的是漫画书
			else if (iType == 1)
			{

				// Caption mode passes three lists aligned by image position: the index, that
				// image's caption and its file name.
				if (checkUserText.Checked)
				{
					//把漫画书底部附加的文字拿出来
					ArrayList iMhArray = new ArrayList();
					ArrayList iMhTextArray = new ArrayList();
					ArrayList iMhJpgArray = new ArrayList();

					for (int i = 0; i < lbJpgFile.Items.Count; i++)
					{
						iMhArray.Add(i);
						iMhTextArray.Add(MHChapterTextArray[i]);
						iMhJpgArray.Add(lbJpgFile.Items[i]);

					}

					//初始化漫画书生成引擎
					if (!theGen.MHInitialize(tbTitle.Text, tbAuthor.Text,year,month,day, cbGenre.Text, tbPublisher.Text, "SUN_GENERATED", iCoverFile, myRandomInt, tbSaveTo.Text, ref iMhArray,ref iMhTextArray, ref iMhJpgArray, out mResult))
				{
					MessageBox.Show("初始化生成引擎错误：\n" + mResult, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

					//开始漫画书生成引擎
					if (theGen.LHHMake(ref pbar, out mResult))
					{
						MessageBox.Show("制作成功!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						MessageBox.Show("生成文件错误：\n" + mResult, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}

				}
				else
				{
					//把漫画书目录标题也拿出来

					ArrayList iMhCaptionArray = new ArrayList();
					// In chapter mode, each entry is the number of pictures collected before that
					// chapter, i.e. its starting offset. Chapters with 3 and 2 images give [0, 3]
					// and a flat list of 5 names.
					ArrayList iMhChapterCountArray = new ArrayList();
					ArrayList iMhPicNameArray = new ArrayList();

					//如果采用分章的画，初始化一下这几个数组
	
					if (checkUserChap.Checked)
					{
						//把漫画书目录标题内容找出来
						for (int i = 0; i < lbMhChapters.Items.Count; i++)
						{
							//拿到目录数组
							MHChapter temp = (MHChapter)MHChapterArray[i];

							//设置每个目录数组内存放的图片数量
							iMhChapterCountArray.Add(iMhPicNameArray.Count);
							
							//目录标题
							iMhCaptionArray.Add(temp.ChapterStr);

							//把章节内容的图片找出来
							for (int j = 0; j < temp.JpgFileNameArray.Count; j++)
							{
								iMhPicNameArray.Add(temp.JpgFileNameArray[j]);
							}
						}
					}
					//如果没有采用分章形式
					else
					{
						//根本不用分章节  统一处理
						for (int j = 0; j < lbJpgFile.Items.Count; j++)
						{
							// Without chapters, the images go in the list box's sorted order.
							iMhPicNameArray.Add(lbJpgFile.Items[j]);

						}
					}

					//初始化漫画书生成引擎
					if (!theGen.MHInitialize(tbTitle.Text, tbAuthor.Text, year, month, day, cbGenre.Text, tbPublisher.Text, "SUN_GENERATED", iCoverFile, myRandomInt, tbSaveTo.Text, ref iMhChapterCountArray, ref iMhCaptionArray, ref iMhPicNameArray, out mResult))
					{
						MessageBox.Show("初始化生成引擎错误：\n" + mResult, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

					//开始漫画书生成引擎
					if (theGen.MHMake(ref pbar, out mResult))
					{
						MessageBox.Show("制作成功!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						MessageBox.Show("生成文件错误：\n" + mResult, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}

				}

			}
			else
			{
				// Reached only when cbType has an index other than 0 or 1.
				MessageBox.Show("文件类型没有定义！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}

		}

		private void mBookMaker_Closed(object sender, System.EventArgs e)
		{
			// The working cover copy exists only for the session and is removed when the form
			// closes.
			if (File.Exists(iCoverFile + ".tmp"))
			{
				File.Delete(iCoverFile + ".tmp");
			}
		}

		private void cbType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//remember the selected book type
			iType = cbType.SelectedIndex;

		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{	
			tabs.SelectedTab = tabAbout;
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Created once in the constructor; the page handler shows or hides it, and
		/// lbJpgFile_SelectedIndexChanged loads pictures into it.
		/// </summary>
		private MhPreview formMhPreview;
		//===============================================================
		//===============================================================
		//===============================================================
		
		private void checkUserChap_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking captions here raises checkUserText_CheckedChanged, which disables the
			// chapter controls and clears the image list; the assignments below run afterwards, so
			// they decide the final state.
			bool usable = false;

			//如果选择使用目录，那么不使用图片说明文字
			if (checkUserChap.Checked)
			{
				checkUserText.Checked = false;
				usable = true;
			}

			//设置目录相关控件是否可用
			lbMhChapters.Enabled = usable;
			tbMhCurrChapStr.Enabled = usable;
			btMhAddChap.Enabled = usable;
			btMhRenChap.Enabled = usable;
			btMhDelChap.Enabled = usable;
			
			checkUserText.Enabled = !usable;

			// The caption box is disabled in either state because this handler never turns
			// captions on.
			tbMhText.Enabled = false;
			
		}

		ArrayList MHChapterArray;
		ArrayList MHChapterTextArray;
		
		private void checkUserText_CheckedChanged(object sender, System.EventArgs e)
		{

			// Toggling caption mode either way clears both the captions and the image list, so no
			// caption is left without its image.
			MHChapterTextArray.Clear();
			lbJpgFile.Items.Clear();
			bool usable = false;

			//如果选择使用图片说明文字，那么不使用章节目录
			if (checkUserText.Checked)
			{
				checkUserChap.Checked = false;

				usable = true;
			}

			// Chapter controls are always disabled here; checkUserChap_CheckedChanged enables them
			// again when chapters are turned on.
			lbMhChapters.Enabled = false;
			tbMhCurrChapStr.Enabled = false;
			btMhAddChap.Enabled = false;
			btMhRenChap.Enabled = false;
			btMhDelChap.Enabled = false;

			tbMhText.Enabled = usable;
			checkUserChap.Enabled = !usable;
		}

		//增加JPG图片文件
		private void btJpgAdd_Click(object sender, System.EventArgs e)
		{
			dlgOpenFile.Filter = "图片文件(*.jpg)|*.jpg";

			dlgOpenFile.Multiselect = true;

			if (dlgOpenFile.ShowDialog() == DialogResult.OK)
			{

				for (int i = 0; i < dlgOpenFile.FileNames.Length; i++)
				{
					//列表框按文件名排序，找出图片在列表中的位置，目录和文字数组也放在同一位置
					int myPos = 0;
					// Finds where the new name falls among the current items under string.Compare,
					// after any equal names; adding "b.jpg" to ["a.jpg", "c.jpg"] gives position
					// 1.
					while (myPos < lbJpgFile.Items.Count && string.Compare((string)lbJpgFile.Items[myPos], dlgOpenFile.FileNames[i]) <= 0)
					{
						myPos++;
					}

					if (checkUserChap.Checked && lbMhChapters.Items.Count > 0)
					{
						// Adds the file to the selected chapter's own list at the same position,
						// so reading that list later gives the list box order.
						int myIndex = lbMhChapters.SelectedIndex;
						MHChapter mh = (MHChapter)MHChapterArray[myIndex];
						mh.JpgFileNameArray.Insert(myPos, dlgOpenFile.FileNames[i]);

					}

					if (checkUserText.Checked)
					{
						// The new image's caption is whatever the caption box holds at the moment
						// it is added.
						MHChapterTextArray.Insert(myPos, tbMhText.Text);
					}
					lbJpgFile.Items.Add(dlgOpenFile.FileNames[i]);
				}
			}	
		
			//一次增加成功了，下次增加的时候选中上次增加起始图片
			if (lbJpgFile.Items.Count > lbJpgFile.SelectedIndex + 1)
			{
				lbJpgFile.SelectedIndex += 1;
			}
			

		}

		//选择目录图片列表框项目时
		private void lbJpgFile_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//选择的目录图片
			string str = (string)lbJpgFile.SelectedItem;

			//如果文件名为空则返回
			if (str == null)
			{
				// SelectedItem is null when the list has just been cleared or nothing is selected.
				return;
			}

			//设置图片下方说明文字
			if (checkUserText.Checked)
			{
				// Setting the caption box raises tbMhText_TextChanged, which writes the same text
				// back to this index.
				tbMhText.Text = (string)MHChapterTextArray[lbJpgFile.SelectedIndex];
			}

			//定义这个浮动窗口的属性
			formMhPreview.pbMhPreview.Image = Image.FromFile(str);
			formMhPreview.pbMhPreview.Width = formMhPreview.pbMhPreview.Image.Width;
			formMhPreview.pbMhPreview.Height = formMhPreview.pbMhPreview.Image.Height;
			formMhPreview.Width = formMhPreview.pbMhPreview.Image.Width + 5;
			formMhPreview.Height = formMhPreview.pbMhPreview.Image.Height + 20;
		}


		//清除漫画目录图片
		private void btJpgClear_Click(object sender, System.EventArgs e)
		{
			// Empties the selected chapter's stored images as well as the visible list, so
			// reselecting that chapter shows nothing.
			if (checkUserChap.Checked && lbMhChapters.Items.Count > 0)
			{
				int myIndex = lbMhChapters.SelectedIndex;
				MHChapter mh = (MHChapter)MHChapterArray[myIndex];
				mh.JpgFileNameArray.Clear();
			
			}

			lbJpgFile.Items.Clear();


			if (checkUserText.Checked)
			{
				MHChapterTextArray.Clear();
			}
		}

		//删除漫画目录图片
		private void btJpgDel_Click(object sender, System.EventArgs e)
		{
			//判断选中的图片是否有效
			if (lbJpgFile.SelectedIndex >= 0 &&lbJpgFile.SelectedIndex < lbJpgFile.Items.Count)

			{

				// The same index is removed from the chapter's list, the list box and the
				// captions, because all three share the list box order.
				int myIndex = lbJpgFile.SelectedIndex;

				if (checkUserChap.Checked && lbMhChapters.Items.Count > 0)
				{
					int myChapterIndex = lbMhChapters.SelectedIndex;
					MHChapter mh = (MHChapter)MHChapterArray[myChapterIndex];
					mh.JpgFileNameArray.RemoveAt(myIndex);
			
				}

				lbJpgFile.Items.RemoveAt(myIndex);

				if (checkUserText.Checked)
				{
					MHChapterTextArray.RemoveAt(myIndex);
				}
				
				//如果删除的是最后几个
				if (lbJpgFile.Items.Count <= myIndex + 1)
				{	//则把焦点设置到最后一个
					// Same reselection rule as chapter deletion: stay on the index, or move to the
					// last item when the end was removed.
					lbJpgFile.SelectedIndex = lbJpgFile.Items.Count - 1;

					return;
				}
				else
				{
					lbJpgFile.SelectedIndex = myIndex;

				}

			}
		
		}

		//增加章节目录名称
		private void btMhAddChap_Click(object sender, System.EventArgs e)
		{
			//图片目录名称出错，那么弹出消息
			if (tbMhCurrChapStr.Text.Length <= 0)
			{
				// Only an empty title is rejected; comic chapters have no placeholder text.
				MessageBox.Show("您输入的标题不合法！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				tbMhCurrChapStr.Focus();
				tbMhCurrChapStr.SelectAll();
				return;
			}
			
			//往大队列里面增加一个目录
			MHChapter mh;

			// Each chapter gets its own new image list, so chapters never share files.
			mh = new MHChapter();
			mh.ChapterStr = tbMhCurrChapStr.Text;
			mh.JpgFileNameArray = new ArrayList();



			if (lbMhChapters.Items.Count == 0 || lbMhChapters.SelectedIndex < 0)
			{
				lbMhChapters.Items.Add(tbMhCurrChapStr.Text);
				MHChapterArray.Add(mh);
			}
			else
			{
				lbMhChapters.Items.Insert(lbMhChapters.SelectedIndex + 1, tbMhCurrChapStr.Text);
				// Inserted after the selection at the same index in both the list box and
				// MHChapterArray.
				MHChapterArray.Insert(lbMhChapters.SelectedIndex + 1, mh);
			}

			if (lbMhChapters.Items.Count > lbMhChapters.SelectedIndex + 1)
			{
				// Moving the selection loads the new, empty chapter through
				// lbMhChapters_SelectedIndexChanged.
				lbMhChapters.SelectedIndex += 1;
			}
			
			//把下面的文件列表清空
			lbJpgFile.Items.Clear();


			tbMhCurrChapStr.Text = "";
		}

		//选择目录标题表内容
		private void lbMhChapters_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Guards against running while the list is empty, for example right after the last
			// chapter is deleted.
			if (lbMhChapters.Items.Count == 0)
			{
				return;
			}

			if (MHChapterArray.Count > lbMhChapters.SelectedIndex && lbMhChapters.SelectedIndex >= 0)
			{
				//显示该目录下的图片文件
				MHChapter mh = (MHChapter)MHChapterArray[lbMhChapters.SelectedIndex];

				// Shows the chapter's title for renaming and rebuilds the image list from its
				// stored files.
				tbMhCurrChapStr.Text = mh.ChapterStr; 
			
				lbJpgFile.Items.Clear();

				for (int i = 0; i < mh.JpgFileNameArray.Count; i++)
				{
					lbJpgFile.Items.Add(mh.JpgFileNameArray[i]);

				}
			}
		}

		//修改章节目录名称
		private void btMhRenChap_Click(object sender, System.EventArgs e)
		{
			if (lbMhChapters.SelectedIndex >= 0 &&lbMhChapters.SelectedIndex < lbMhChapters.Items.Count)
			{
				MHChapter mh;

				// Unboxing gives a copy, so the new title must be written back; without this step
				// the stored chapter keeps its old title.
				mh = (MHChapter)MHChapterArray[lbMhChapters.SelectedIndex];
			
				mh.ChapterStr = tbMhCurrChapStr.Text;
			
				lbMhChapters.Items[lbMhChapters.SelectedIndex] = tbMhCurrChapStr.Text;
			
				MHChapterArray[lbMhChapters.SelectedIndex] = mh;
			}
		}

		//删除章节目录名称
		private void btMhDelChap_Click(object sender, System.EventArgs e)
		{
			if (lbMhChapters.SelectedIndex >= 0 &&lbMhChapters.SelectedIndex < lbMhChapters.Items.Count)
			{
				int myIndex = lbMhChapters.SelectedIndex;

				// Deleting a chapter also drops its image list, since that list lives only inside
				// the struct.
				MHChapterArray.RemoveAt(myIndex);
				lbMhChapters.Items.RemoveAt(myIndex);

				if (lbMhChapters.Items.Count <= myIndex + 1)
				{
					lbMhChapters.SelectedIndex = lbMhChapters.Items.Count - 1;

					return;
				}
				else
				{
					lbMhChapters.SelectedIndex = myIndex;
				}

			}
		}

		//编辑图片下方的说明文字
		private void tbMhText_TextChanged(object sender, System.EventArgs e)
		{
			//修改好的文字保存到对应的文字数组
			if (lbJpgFile.SelectedIndex >= 0 &&lbJpgFile.SelectedIndex < lbJpgFile.Items.Count)

			{
				// Keeps the caption array in step with the caption box for the selected image.
				MHChapterTextArray[lbJpgFile.SelectedIndex] = tbMhText.Text;

			}
		}
	}
}
