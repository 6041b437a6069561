/*
 * Gives the tests access to the form and to UMD output. Private fields are read and private
 * handlers invoked by reflection. Other helpers show a form with its title, author and folder
 * filled in, add a chapter, write small JPEG files, answer the open-file dialog and make a fresh
 * temp folder. The remaining helpers split a UMD file into blocks and look them up by type or ID.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace mBookMaker.Tests
{
	static class Helpers
	{
		/// <summary>
		/// Only private instance members match; for any other name GetField returns null, so Get
		/// throws.
		/// </summary>
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		public static T Get<T>(object myObject, string myName)
		{
			return (T)myObject.GetType().GetField(myName, Private).GetValue(myObject);
		}

		//像用户点击一样调用窗体自己的事件处理函数
		public static void Call(mBookMaker myForm, string myName)
		{
			// Passes the form as sender and EventArgs.Empty, as a real click would.
			typeof(mBookMaker).GetMethod(myName, Private).Invoke(myForm, new object[] {myForm, EventArgs.Empty});
		}

		public static void Select(mBookMaker myForm, string myTab)
		{
			TabControl myTabs = Get<TabControl>(myForm, "tabs");
			myTabs.SelectedTab = Get<TabPage>(myForm, myTab);
		}

		//显示出来的主窗体，书名、作者和保存文件夹已经填好
		public static mBookMaker NewForm(string mySaveTo)
		{
			mBookMaker myForm = new mBookMaker();
			myForm.Show();
			Get<TextBox>(myForm, "tbTitle").Text = "测试书";
			Get<TextBox>(myForm, "tbAuthor").Text = "作者";
			Get<TextBox>(myForm, "tbSaveTo").Text = mySaveTo;
			return myForm;
		}

		//在“3-目录内容”里添加一章并输入内容，然后离开这一页使内容保存下来
		public static void AddChapter(mBookMaker myForm, string myTitle, string myText)
		{
			Select(myForm, "tabText");
			Get<TextBox>(myForm, "tbCurrChapStr").Text = myTitle;
			Call(myForm, "btAddChap_Click");
			TextBox myTextBox = Get<TextBox>(myForm, "tbText");
			myTextBox.Text = myText;
			// Marks the box as edited by the user before the TextChanged handler runs.
			myTextBox.Modified = true;
			Call(myForm, "tbText_TextChanged");
			Select(myForm, "tabInfo");
		}

		//在文件夹里画几个不同颜色的小JPEG图片
		public static ArrayList Pictures(string myDir, int myCount)
		{
			ArrayList myFiles = new ArrayList();
			for (int i = 0; i < myCount; i++)
			{
				Bitmap myBitmap = new Bitmap(40, 30);
				// Red is 80 * i, so at most four pictures stay within 255 (i = 3 gives 240).
				Graphics.FromImage(myBitmap).Clear(Color.FromArgb(80 * i, 200, 100));
				myFiles.Add(Path.Combine(myDir, i + ".jpg"));
				myBitmap.Save((string)myFiles[i], ImageFormat.Jpeg);
			}
			return myFiles;
		}

		//点击“添加”，在打开文件对话框里像用户一样输入这些文件名并点击“打开”
		public static void AddPictures(mBookMaker myForm, params object[] myFiles)
		{
			OpenFileDialog myDialog = Get<OpenFileDialog>(myForm, "dlgOpenFile");
			// The dialog's private Open button and file name box are reached by reflection.
			Button myOpen = (Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(myDialog);
			EventHandler myIdle = null;
			// ShowDialog blocks inside the handler, so the answer runs from Application.Idle in
			// the dialog's message loop, and it unsubscribes itself so it runs once.
			myIdle = delegate
			{
				//主窗体被禁用时对话框已经开始运行
				if (myOpen.Visible && !myForm.Enabled)
				{
					Application.Idle -= myIdle;
					((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(myDialog)).Text = "\"" + string.Join("\" \"", myFiles) + "\"";
					myOpen.PerformClick();
				}
			};
			Application.Idle += myIdle;
			Call(myForm, "btJpgAdd_Click");
		}

		public static string TempDir()
		{
			// A new GUID folder for each call keeps tests from sharing files.
			string myDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(myDir);
			return myDir;
		}

		//读出UMD文件的所有块：{ '#', 类型, 内容 } 或 { '$', 编号, 数据 }
		public static ArrayList ReadBlocks(string myFile)
		{
			byte[] myData = File.ReadAllBytes(myFile);
			ArrayList myBlocks = new ArrayList();
			Assert.Equal(0xDE9A9B89, BitConverter.ToUInt32(myData, 0));
			int myPos = 4;

			while (myPos < myData.Length)
			{
				bool myFunc = myData[myPos] == 0x23;
				Assert.True(myFunc || myData[myPos] == 0x24);
				int myHead = myFunc ? 5 : 9;
				// A function block has a 5-byte header with its length byte at offset 4; a data
				// block has a 9-byte header with a 4-byte length at offset 5. A 9-byte function
				// block therefore yields a 4-byte body.
				int myLength = myFunc ? myData[myPos + 4] : BitConverter.ToInt32(myData, myPos + 5);
				byte[] myBody = new byte[myLength - myHead];
				Array.Copy(myData, myPos + myHead, myBody, 0, myBody.Length);
				myBlocks.Add(new object[] {myFunc ? '#' : '$', myFunc ? BitConverter.ToUInt16(myData, myPos + 1) : BitConverter.ToUInt32(myData, myPos + 1), myBody});
				myPos += myLength;
			}

			// The last block must end exactly at the end of the file.
			Assert.Equal(myData.Length, myPos);
			return myBlocks;
		}

		//类型为myType的功能块的内容
		public static byte[] Func(ArrayList myBlocks, uint myType)
		{
			foreach (object[] myBlock in myBlocks)
			{
				if ((char)myBlock[0] == '#' && (uint)myBlock[1] == myType)
				{
					return (byte[])myBlock[2];
				}
			}
			// Returns the first matching function block, or null if there is none.
			return null;
		}

		//紧跟在类型为myType的功能块后面、编号相同的数据块
		public static byte[] Data(ArrayList myBlocks, uint myType)
		{
			// The loop has no bound, so an absent type runs past the list and throws.
			for (int i = 0; ; i++)
			{
				object[] myBlock = (object[])myBlocks[i];
				if ((char)myBlock[0] == '#' && (uint)myBlock[1] == myType)
				{
					byte[] myFunc = (byte[])myBlock[2];
					object[] myData = (object[])myBlocks[i + 1];
					// Reading the ID from the last 4 bytes skips the extra image-type byte at the
					// front of the 0x82 payload.
					Assert.Equal(BitConverter.ToUInt32(myFunc, myFunc.Length - 4), (uint)myData[1]);
					return (byte[])myData[2];
				}
			}
		}

		//0x84 数据块里的章节标题
		public static ArrayList Titles(ArrayList myBlocks)
		{
			byte[] myData = Data(myBlocks, 0x84);
			ArrayList myTitles = new ArrayList();
			// Each title is a length byte followed by that many UTF-16LE bytes.
			for (int i = 0; i < myData.Length; i += 1 + myData[i])
			{
				myTitles.Add(System.Text.Encoding.Unicode.GetString(myData, i + 1, myData[i]));
			}
			return myTitles;
		}

		//0x81 索引所列的数据块
		public static ArrayList Contents(ArrayList myBlocks)
		{
			byte[] myIndex = Data(myBlocks, 0x81);
			ArrayList myContents = new ArrayList();
			// Content blocks come back in index order, one 4-byte ID at a time.
			for (int i = 0; i < myIndex.Length; i += 4)
			{
				foreach (object[] myBlock in myBlocks)
				{
					if ((char)myBlock[0] == '$' && (uint)myBlock[1] == BitConverter.ToUInt32(myIndex, i))
					{
						myContents.Add(myBlock[2]);
					}
				}
			}
			return myContents;
		}
	}
}
