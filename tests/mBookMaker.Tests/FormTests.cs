/*
 * Drives the mBookMaker form through its private controls and event handlers. The tests cover the
 * start state, cover drawing, chapter editing for text and comic books, the check list on the make
 * tab, and pasting. Handlers are invoked directly through Helpers.Call instead of real clicks, and
 * list contents are compared as object arrays.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static mBookMaker.Tests.Helpers;

namespace mBookMaker.Tests
{
	public class FormTests
	{
		static object[] Items(ListBox myList)
		{
			// Copies the items into an array so that Assert.Equal can compare them element by
			// element.
			return new ArrayList(myList.Items).ToArray();
		}

		//依次在输入框里输入每一个标题，再点击按钮
		static void Type(mBookMaker myForm, TextBox myBox, string myHandler, params string[] myTexts)
		{
			foreach (string myText in myTexts)
			{
				myBox.Text = myText;
				Call(myForm, myHandler);
			}
		}

		[Fact]
		public void StartFillsListsSaveFolderAndDefaultCover()
		{
			mBookMaker myForm = new mBookMaker();
			// On construction the form is expected to hold 18 genres and 2 book types, an existing
			// save folder and an existing default cover file.
			Assert.Equal(18, Get<ComboBox>(myForm, "cbGenre").Items.Count);
			Assert.Equal(2, Get<ComboBox>(myForm, "cbType").Items.Count);
			Assert.True(Directory.Exists(Get<TextBox>(myForm, "tbSaveTo").Text));
			Assert.True(File.Exists(Get<string>(myForm, "iCoverFile")));
		}

		[Fact]
		public void CoverTabDrawsTitleOnDefaultCover()
		{
			mBookMaker myForm = NewForm(TempDir());
			string myCover = Get<string>(myForm, "iCoverFile");
			// Selecting the cover tab is expected to write a .tmp cover that differs from the
			// plain cover; a new title and the button then redraw it.
			Select(myForm, "tabCover");
			byte[] myDrawn = File.ReadAllBytes(myCover + ".tmp");
			Assert.NotEqual(File.ReadAllBytes(myCover), myDrawn);
			Assert.NotNull(Get<PictureBox>(myForm, "pbPreview").Image);

			Get<TextBox>(myForm, "tbTitle").Text = "另一个书名";
			Call(myForm, "btDefCover_Click");
			Assert.NotEqual(myDrawn, File.ReadAllBytes(myCover + ".tmp"));
			myForm.Close();
		}

		[Fact]
		public void TextChaptersAddRenameDeleteKeepTextsInStep()
		{
			mBookMaker myForm = NewForm(TempDir());
			ListBox myList = Get<ListBox>(myForm, "lbChapters");
			TextBox myTitle = Get<TextBox>(myForm, "tbCurrChapStr");
			ArrayList myTexts = Get<ArrayList>(myForm, "iChapter");
			// Adding while an item is selected inserts after it and selects the new item: A and B,
			// then C added at index 0, gives A, C, B with index 1 selected.
			Type(myForm, myTitle, "btAddChap_Click", "A", "B");
			myList.SelectedIndex = 0;
			Type(myForm, myTitle, "btAddChap_Click", "C");
			Assert.Equal(new object[] {"A", "C", "B"}, Items(myList));
			Assert.Equal(1, myList.SelectedIndex);

			// The texts are set by hand so the test can see that rename and delete keep iChapter
			// in step with the title list.
			myTexts[0] = "a";
			myTexts[1] = "c";
			myTexts[2] = "b";
			myList.SelectedIndex = 2;
			// Renames B at index 2; deleting index 1 then removes C together with its text c.
			Type(myForm, myTitle, "btRenChap_Click", "B2");
			myList.SelectedIndex = 1;
			Call(myForm, "btDelChap_Click");
			Assert.Equal(new object[] {"A", "B2"}, Items(myList));
			Assert.Equal(new object[] {"a", "b"}, myTexts.ToArray());

			//改了内容的最后一章被删除后，选中前一章不再提示保存已删除的一章
			Select(myForm, "tabText");
			// Edits the last chapter's text and then deletes that chapter; only a must remain, and
			// the box must show a.
			myList.SelectedIndex = 1;
			TextBox myText = Get<TextBox>(myForm, "tbText");
			myText.Text = "b2";
			myText.Modified = true;
			Call(myForm, "tbText_TextChanged");
			Call(myForm, "btDelChap_Click");
			Assert.Equal(new object[] {"a"}, myTexts.ToArray());
			Assert.Equal("a", myText.Text);
			myForm.Close();
		}

		[Fact]
		public void ComicChapterBoxesExcludeEachOtherAndChaptersKeepInStep()
		{
			mBookMaker myForm = NewForm(TempDir());
			CheckBox myUseChap = Get<CheckBox>(myForm, "checkUserChap");
			CheckBox myUseText = Get<CheckBox>(myForm, "checkUserText");
			myUseChap.Checked = true;
			Assert.True(Get<Button>(myForm, "btMhAddChap").Enabled);
			Assert.False(myUseText.Enabled);

			ListBox myList = Get<ListBox>(myForm, "lbMhChapters");
			TextBox myTitle = Get<TextBox>(myForm, "tbMhCurrChapStr");
			// C1 and C3 are added, C2 is inserted after C1 and selected, then renamed to C2b;
			// deleting C1 leaves C2b and C3.
			Type(myForm, myTitle, "btMhAddChap_Click", "C1", "C3");
			myList.SelectedIndex = 0;
			Type(myForm, myTitle, "btMhAddChap_Click", "C2");
			Type(myForm, myTitle, "btMhRenChap_Click", "C2b");
			myList.SelectedIndex = 0;
			Call(myForm, "btMhDelChap_Click");
			Assert.Equal(new object[] {"C2b", "C3"}, Items(myList));
			ArrayList myChapters = Get<ArrayList>(myForm, "MHChapterArray");
			Assert.Equal(2, myChapters.Count);
			Assert.Equal("C2b", myChapters[0].GetType().GetField("ChapterStr").GetValue(myChapters[0]));

			//不按文件名顺序添加的图片，删除选中的一个
			ArrayList myPictures = Pictures(TempDir(), 3);
			ListBox myFiles = Get<ListBox>(myForm, "lbJpgFile");
			AddPictures(myForm, myPictures[2]);
			AddPictures(myForm, myPictures[0], myPictures[1]);
			myFiles.SelectedIndex = 0;
			Call(myForm, "btJpgDel_Click");
			// Deleting index 0 leaves pictures 1 and 2, so the list held picture 0 first despite
			// the add order; the first chapter's file list must match the list box.
			Assert.Equal(new object[] {myPictures[1], myPictures[2]}, Items(myFiles));
			Assert.Equal(Items(myFiles), ((ArrayList)myChapters[0].GetType().GetField("JpgFileNameArray").GetValue(myChapters[0])).ToArray());

			myUseChap.Checked = false;
			myUseText.Checked = true;
			// Turning captions on disables chapter adding and the chapter checkbox, and enables
			// the caption box.
			Assert.False(Get<Button>(myForm, "btMhAddChap").Enabled);
			Assert.False(myUseChap.Enabled);
			TextBox myCaption = Get<TextBox>(myForm, "tbMhText");
			Assert.True(myCaption.Enabled);

			//分几次添加带说明文字的图片，文字跟着各自的图片
			myCaption.Text = "二";
			AddPictures(myForm, myPictures[2]);
			AddPictures(myForm, myPictures[0]);
			myFiles.SelectedIndex = 0;
			myCaption.Text = "零";
			AddPictures(myForm, myPictures[1]);
			// Expects the files in name order, with 零 for picture 0, which was selected when 零 was
			// typed, 零 for picture 1 and 二 for picture 2.
			Assert.Equal(myPictures.ToArray(), Items(myFiles));
			Assert.Equal(new object[] {"零", "零", "二"}, Get<ArrayList>(myForm, "MHChapterTextArray").ToArray());
			myForm.Close();
		}

		[Fact]
		public void CheckListShowsTextBookAndComicBook()
		{
			mBookMaker myForm = NewForm(TempDir());
			AddChapter(myForm, "第一章", "abc");
			Select(myForm, "tabMake");
			string myLines = string.Join("\n", Items(Get<ListBox>(myForm, "lbCheckList")));
			Assert.Contains("图书类型：普通书", myLines);
			Assert.Contains("书名标题：测试书\n作　　者：作者", myLines);
			Assert.Contains("体裁类型：现代文学", myLines);
			Assert.Contains("封面文件：" + Get<string>(myForm, "iCoverFile"), myLines);
			// abc is 3 chars, so it is listed as 6 bytes of UTF-16.
			Assert.Contains("章节目录：共（1）个\n第1章：（长度：6 字节）\n　　　　标题：第一章", myLines);
			Assert.Contains("内容总长：8 字节", myLines);

			Get<ComboBox>(myForm, "cbType").SelectedIndex = 1;
			Get<CheckBox>(myForm, "checkUserChap").Checked = true;
			Type(myForm, Get<TextBox>(myForm, "tbMhCurrChapStr"), "btMhAddChap_Click", "C1");
			object myChapter = Get<ArrayList>(myForm, "MHChapterArray")[0];
			((ArrayList)myChapter.GetType().GetField("JpgFileNameArray").GetValue(myChapter)).AddRange(new string[] {"1.jpg", "2.jpg"});
			// Leaving and re-entering the make tab rebuilds the check list after two file names
			// were put straight into the chapter's list.
			Select(myForm, "tabInfo");
			Select(myForm, "tabMake");
			myLines = string.Join("\n", Items(Get<ListBox>(myForm, "lbCheckList")));
			Assert.Contains("图书类型：漫画书", myLines);
			Assert.Contains("章节目录：共（1）个\n第1章：（共有：2 个图片）\n　　　　标题：C1", myLines);
			myForm.Close();
		}

		[Fact]
		public void PasteOverSelectionReplacesIt()
		{
			mBookMaker myForm = new mBookMaker();
			TextBox myText = Get<TextBox>(myForm, "tbText");
			myText.Text = "one two three";
			// Selects "two", so pasting 2 must replace the selection rather than insert beside it.
			myText.Select(4, 3);
			Clipboard.SetText("2");
			Call(myForm, "btPaste_Click");
			Assert.Equal("one 2 three", myText.Text);
		}
	}
}
