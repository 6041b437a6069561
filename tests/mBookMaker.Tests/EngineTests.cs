/*
 * Tests the UMD engine from end to end: a text book built from chapters entered in the form, comic
 * books with and without captions, and the input checks of both initializers. Each built file is
 * parsed with ReadBlocks, and the lookups in Helpers pull out the titles, chapter starts, content
 * blocks and cover for comparison.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static mBookMaker.Tests.Helpers;

namespace mBookMaker.Tests
{
	public class EngineTests
	{
		[Fact]
		public void MakeWritesTextBookFromTheFormsChapters()
		{
			string myDir = TempDir();
			mBookMaker myForm = NewForm(myDir);
			// 20000 chars plus a line break makes the whole text 20014 chars, or 40028 bytes, so
			// it spans two 32K content blocks.
			string myLong = new string('长', 20000) + "\r\n末行";
			AddChapter(myForm, "第一章", "第一行\r\n第二行\n第三行");
			AddChapter(myForm, "第二章", myLong);
			Select(myForm, "tabMake");

			//与 btGO_Click 一样调用生成引擎
			DateTime myDate = Get<DateTimePicker>(myForm, "dtpDate").Value;
			ArrayList myChapter = Get<ArrayList>(myForm, "iChapter");
			ArrayList myChapStr = Get<ArrayList>(myForm, "iChapStr");
			ProgressBar myBar = Get<ProgressBar>(myForm, "pbar");
			string myCover = Get<string>(myForm, "iCoverFile");
			string mResult;
			UMD_GENEGINE theGen = new UMD_GENEGINE();
			Assert.True(theGen.Initialize("测试书", "作者", myDate.Year.ToString(), myDate.Month.ToString(), myDate.Day.ToString(), Get<ComboBox>(myForm, "cbGenre").Text, Get<TextBox>(myForm, "tbPublisher").Text, "DIY_GENERATED", myCover, 123456789, myDir, ref myChapter, ref myChapStr, out mResult), mResult);
			Assert.True(theGen.Make(ref myBar, out mResult), mResult);

			ArrayList myBlocks = ReadBlocks(Path.Combine(myDir, "测试书.umd"));
			Assert.Equal(new object[] {"第一章", "第二章"}, Titles(myBlocks).ToArray());
			// The first chapter is 11 chars after its breaks turn into U+2029, so the second
			// chapter starts at byte 22.
			Assert.Equal(new byte[] {0, 0, 0, 0, 22, 0, 0, 0}, Data(myBlocks, 0x83));
			MemoryStream myText = new MemoryStream();
			foreach (byte[] myChunk in Contents(myBlocks))
			{
				// Skips the two-byte zlib header so that DeflateStream can read each block's raw
				// deflate data.
				new DeflateStream(new MemoryStream(myChunk, 2, myChunk.Length - 2), CompressionMode.Decompress).CopyTo(myText);
			}
			// Two blocks of 32768 bytes each, with the end of the last one padded with zeros.
			Assert.Equal(65536, myText.Length);
			// Decodes only the byte count from the 0x0B block, which leaves out the padding.
			Assert.Equal("第一行\u2029第二行\u2029第三行" + myLong.Replace("\r\n", "\u2029"), Encoding.Unicode.GetString(myText.ToArray(), 0, BitConverter.ToInt32(Func(myBlocks, 0x0B), 0)));
			// The engine prefers the .tmp cover, so the embedded cover and the saved .jpg copy
			// must both equal it.
			Assert.Equal(File.ReadAllBytes(myCover + ".tmp"), Data(myBlocks, 0x82));
			Assert.Equal(Data(myBlocks, 0x82), File.ReadAllBytes(Path.Combine(myDir, "测试书.jpg")));
			myForm.Close();
		}

		/// <summary>
		/// Returns whether Initialize accepted the input, and asserts that result is empty exactly
		/// when it did.
		/// </summary>
		static bool Init(ArrayList myChapters, ArrayList myTitles, string myDir)
		{
			string mResult;
			bool myOK = new UMD_GENEGINE().Initialize("书", "作者", "2005", "1", "2", "其他类别", "（无）", "DIY_GENERATED", "cover.jpg", 1, myDir, ref myChapters, ref myTitles, out mResult);
			Assert.Equal(myOK, mResult.Length == 0);
			return myOK;
		}

		[Fact]
		public void InitializeRefusesNoChapterUnequalTitlesAndMissingFolder()
		{
			string myDir = TempDir();
			// Cases: no chapters, one chapter without a title, a folder that does not exist, then
			// valid input.
			Assert.False(Init(new ArrayList(), new ArrayList(), myDir));
			Assert.False(Init(new ArrayList {"a"}, new ArrayList(), myDir));
			Assert.False(Init(new ArrayList {"a"}, new ArrayList {"t"}, Path.Combine(myDir, "无")));
			Assert.True(Init(new ArrayList {"a"}, new ArrayList {"t"}, myDir));
		}

		/// <summary>
		/// Builds a comic named 漫画 with the first picture as its cover, drawing captions when
		/// myText is true, and returns the parsed blocks.
		/// </summary>
		static ArrayList MakeComic(string myDir, ArrayList myStarts, ArrayList myTitles, ArrayList myPictures, bool myText)
		{
			UMD_GENEGINE theGen = new UMD_GENEGINE();
			ProgressBar myBar = new ProgressBar();
			string mResult;
			Assert.True(theGen.MHInitialize("漫画", "作者", "2005", "1", "2", "其他类别", "（无）", "SUN_GENERATED", (string)myPictures[0], 1, myDir, ref myStarts, ref myTitles, ref myPictures, out mResult), mResult);
			Assert.True(myText ? theGen.LHHMake(ref myBar, out mResult) : theGen.MHMake(ref myBar, out mResult), mResult);
			return ReadBlocks(Path.Combine(myDir, "漫画.umd"));
		}

		[Fact]
		public void MHMakeStoresPicturesAndChapters()
		{
			string myDir = TempDir();
			ArrayList myPictures = Pictures(myDir, 3);
			ArrayList myBlocks = MakeComic(myDir, new ArrayList {0, 2}, new ArrayList {"上", "下"}, myPictures, false);
			Assert.Equal(2, Func(myBlocks, 0x01)[0]);
			// Comic chapter starts are picture indexes, written as 4-byte ints.
			Assert.Equal(new byte[] {0, 0, 0, 0, 2, 0, 0, 0}, Data(myBlocks, 0x83));
			Assert.Equal(new object[] {"上", "下"}, Titles(myBlocks).ToArray());
			ArrayList myContents = Contents(myBlocks);
			Assert.Equal(3, myContents.Count);
			for (int i = 0; i < 3; i++)
			{
				// Without captions, each picture is stored byte for byte in list order.
				Assert.Equal(File.ReadAllBytes((string)myPictures[i]), myContents[i]);
			}
		}

		[Fact]
		public void LHHMakeDrawsTextUnderPicturesThatHaveIt()
		{
			string myDir = TempDir();
			ArrayList myPictures = Pictures(myDir, 2);
			ArrayList myContents = Contents(MakeComic(myDir, new ArrayList {0, 1}, new ArrayList {"图片下方的说明文字", ""}, myPictures, true));
			// The captioned picture is re-encoded as JPEG, keeps its 40 px width and grows taller
			// than 30 px; the second picture has an empty caption and stays unchanged.
			Image myImage = Image.FromStream(new MemoryStream((byte[])myContents[0]));
			Assert.Equal(ImageFormat.Jpeg, myImage.RawFormat);
			Assert.Equal(40, myImage.Width);
			Assert.True(myImage.Height > 30);
			Assert.Equal(File.ReadAllBytes((string)myPictures[1]), myContents[1]);
		}

		static bool MHInit(ArrayList myStarts, ArrayList myTitles, ArrayList myPictures, string myDir)
		{
			string mResult;
			bool myOK = new UMD_GENEGINE().MHInitialize("漫画", "作者", "2005", "1", "2", "其他类别", "（无）", "SUN_GENERATED", "cover.jpg", 1, myDir, ref myStarts, ref myTitles, ref myPictures, out mResult);
			Assert.Equal(myOK, mResult.Length == 0);
			return myOK;
		}

		[Fact]
		public void MHInitializeRefusesNoPictureMissingFileUnequalTitlesAndMissingFolder()
		{
			string myDir = TempDir();
			ArrayList myPictures = Pictures(myDir, 1);
			// Cases: no pictures, a missing picture file, one start without a title, a missing
			// folder, then valid input.
			Assert.False(MHInit(new ArrayList(), new ArrayList(), new ArrayList(), myDir));
			Assert.False(MHInit(new ArrayList(), new ArrayList(), new ArrayList {Path.Combine(myDir, "无.jpg")}, myDir));
			Assert.False(MHInit(new ArrayList {0}, new ArrayList(), myPictures, myDir));
			Assert.False(MHInit(new ArrayList(), new ArrayList(), myPictures, Path.Combine(myDir, "无")));
			Assert.True(MHInit(new ArrayList {0}, new ArrayList {"t"}, myPictures, myDir));
		}
	}
}
