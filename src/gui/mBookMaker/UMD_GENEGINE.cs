/*
 * Builds a UMD e-book file, either from text chapters or from JPEG pictures. A caller runs
 * Initialize and then Make for a text book, or MHInitialize and then MHMake or LHHMake for a
 * comic. The initialize calls check the input and store it in fields that WriteBook reads later.
 * WriteBook writes a magic number and then a series of '#' function blocks and '$' data blocks
 * through the shared iWriter. Each content block comes from GetPiece, which either deflates a 32K
 * slice of the text or returns picture bytes, redrawn with a caption by DrawText when one is
 * needed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace mBookMaker
{
	/// <summary>
	/// 白象格式UMD电子书的生成引擎：普通书（文字）和漫画书（图片）。
	/// </summary>
	public class UMD_GENEGINE
	{
		//===================================================================
		private string[] iInfo;		//书名、作者、年、月、日、作品类型、出版发行、制作者
		private string iCoverFile;
		private int iContentID;
		private string iSaveTo;
		private ArrayList iChapter;	//普通书每一章的内容
		private ArrayList iStarts;	//每一章的开始位置：普通书为字节位置，漫画书为第一个图片的序号
		private ArrayList iTitles;	//每一章的标题（连环画为每个图片的说明文字）
		private ArrayList iPictures;	//漫画书的图片文件
		private byte iType;			//UMD图书类型：1 普通书，2 漫画书
		private byte[] iText;		//普通书的全部内容（UTF-16LE）
		private bool iDrawText;		//连环画：在图片下方写上说明文字
		/// <summary>
		/// Open only while WriteBook runs; WriteFunc and WriteBlock write through it, so they can
		/// only be called from inside that method.
		/// </summary>
		private BinaryWriter iWriter;
		private Random iRandom = new Random();
		//===================================================================

		//初始化普通书生成引擎
		public bool Initialize(string title, string author, string year, string month, string day, string genre, string publisher, string vendor, string coverFile, int contentID, string saveTo, ref ArrayList chapters, ref ArrayList chapStrs, out string result)
		{
			// Checks run in this order: an empty chapter list, then the title count, then the save
			// folder in SetInfo; the first failure sets result and returns false.
			if (chapters.Count <= 0)
			{
				result = "没有任何章节内容！";
				return false;
			}

			if (chapters.Count != chapStrs.Count)
			{
				result = "章节内容与目录标题的个数不一致！";
				return false;
			}

			// Stores the caller's list itself, so chapters changed before Make are the ones
			// written.
			iChapter = chapters;
			return SetInfo(new string[] {title, author, year, month, day, genre, publisher, vendor}, coverFile, contentID, saveTo, chapStrs, out result);
		}

		//初始化漫画书生成引擎
		public bool MHInitialize(string title, string author, string year, string month, string day, string genre, string publisher, string vendor, string coverFile, int contentID, string saveTo, ref ArrayList starts, ref ArrayList titles, ref ArrayList pictures, out string result)
		{
			if (pictures.Count <= 0)
			{
				result = "没有任何图片！";
				return false;
			}

			// Each picture must exist at this point; the first missing one stops the check and is
			// named in result.
			foreach (string myFile in pictures)
			{
				if (!File.Exists(myFile))
				{
					result = "图片文件不存在：" + myFile;
					return false;
				}
			}

			// Only starts and titles are compared here, but LHHMake reads iTitles at each picture
			// index, so that mode needs one title per picture.
			if (starts.Count != titles.Count)
			{
				result = "章节与目录标题的个数不一致！";
				return false;
			}

			iStarts = starts;
			iPictures = pictures;
			return SetInfo(new string[] {title, author, year, month, day, genre, publisher, vendor}, coverFile, contentID, saveTo, titles, out result);
		}

		/// <summary>
		/// Last step of both initializers; only the save folder is checked here, and success leaves
		/// result as an empty string.
		/// </summary>
		private bool SetInfo(string[] info, string coverFile, int contentID, string saveTo, ArrayList titles, out string result)
		{
			if (!Directory.Exists(saveTo))
			{
				result = "保存文件夹不存在：" + saveTo;
				return false;
			}

			iInfo = info;
			iCoverFile = coverFile;
			iContentID = contentID;
			iSaveTo = saveTo;
			iTitles = titles;
			result = "";
			return true;
		}

		//生成普通书
		public bool Make(ref ProgressBar bar, out string result)
		{
			//把各章内容连接起来，换行改为U+2029，记下每一章的字节位置
			iStarts = new ArrayList();
			StringBuilder myText = new StringBuilder();

			foreach (string myChapter in iChapter)
			{
				// Offsets count UTF-16LE bytes, so the char count is doubled, taken after earlier
				// breaks became single U+2029 chars; "第一行\r\n第二行\n第三行" becomes 11 chars, so the
				// next chapter starts at 22.
				iStarts.Add(myText.Length * 2);
				// \r\n is replaced first so that a Windows line break becomes one separator rather
				// than two.
				myText.Append(myChapter.Replace("\r\n", "\u2029").Replace('\n', '\u2029'));
			}

			iText = Encoding.Unicode.GetBytes(myText.ToString());
			iType = 1;
			// Rounds up to whole 32768-byte blocks: 40028 bytes gives (40028 + 32767) / 32768 = 2.
			return WriteBook((iText.Length + 32767) / 32768, ref bar, out result);
		}

		//生成漫画书
		public bool MHMake(ref ProgressBar bar, out string result)
		{
			iType = 2;
			iDrawText = false;
			return WriteBook(iPictures.Count, ref bar, out result);
		}

		//生成连环画：图片下方带有说明文字的漫画书
		public bool LHHMake(ref ProgressBar bar, out string result)
		{
			iType = 2;
			iDrawText = true;
			return WriteBook(iPictures.Count, ref bar, out result);
		}

		//按UMD格式写出整本书
		private bool WriteBook(int myCount, ref ProgressBar bar, out string result)
		{
			try
			{
				iWriter = new BinaryWriter(new FileStream(Path.Combine(iSaveTo, iInfo[0] + ".umd"), FileMode.Create));
				iWriter.Write(0xDE9A9B89);

				//图书类型和随机数
				WriteFunc(0x01, 0, new byte[] {iType, (byte)iRandom.Next(1, 256), (byte)iRandom.Next(4, 128)});

				//基本信息，每一项都不能为空
				for (int i = 0; i < iInfo.Length; i++)
				{
					// Types 0x02 to 0x09 follow the iInfo order; at most 125 chars gives a
					// 250-byte payload, so 5 + 250 still fits WriteFunc's one-byte length.
					WriteFunc(0x02 + i, 0, Encoding.Unicode.GetBytes(Cut(iInfo[i].Length > 0 ? iInfo[i] : "（无）", 125)));
				}

				if (iType == 1)
				{
					// Exact byte length of the text, so the zero padding added to the last block
					// in GetPiece can be trimmed off.
					WriteFunc(0x0B, 0, BitConverter.GetBytes(iText.Length));
				}

				//章节位置和章节标题
				MemoryStream myData = new MemoryStream();
				foreach (int myStart in iStarts)
				{
					// Each start is a 4-byte little-endian int: a byte offset for a text book, a
					// first picture index for a comic.
					myData.Write(BitConverter.GetBytes(myStart), 0, 4);
				}
				WriteData(0x83, 0x3000, myData.ToArray());

				myData = new MemoryStream();
				foreach (string myTitle in iTitles)
				{
					// At most 127 chars gives up to 254 bytes, so the length fits the single byte
					// written before each title.
					byte[] myBytes = Encoding.Unicode.GetBytes(Cut(myTitle, 127));
					myData.WriteByte((byte)myBytes.Length);
					myData.Write(myBytes, 0, myBytes.Length);
				}
				WriteData(0x84, 0x4000, myData.ToArray());

				if (iType == 2)
				{
					//图片格式：JPEG
					WriteFunc(0x0E, 0, new byte[] {1});
				}

				//内容：普通书为压缩的文字块，漫画书为图片
				uint myID = 0xF0000000 + (uint)iRandom.Next(0x08000000);
				// Now collects the content block IDs for the 0x81 index that is written after the
				// loop.
				myData = new MemoryStream();
				bar.Value = bar.Minimum;

				for (int i = 0; i < myCount; i++)
				{
					// Content IDs run consecutively from a random base between 0xF0000000 and
					// 0xF7FFFFFF.
					WriteBlock(myID + (uint)i, GetPiece(i));
					myData.Write(BitConverter.GetBytes(myID + (uint)i), 0, 4);
					// Integer progress: with Minimum 0, Maximum 100 and three pictures the bar
					// shows 33, 66 and 100, so the last step lands on Maximum.
					bar.Value = bar.Minimum + (bar.Maximum - bar.Minimum) * (i + 1) / myCount;
				}

				WriteFunc(0xF1, 0, new byte[16]);
				WriteFunc(0x0A, 0, BitConverter.GetBytes(iContentID));
				WriteData(0x81, 0x2000, myData.ToArray());

				//封面：优先使用加了书名的临时封面，同时保存为“书名.jpg”
				string myCover = File.Exists(iCoverFile + ".tmp") ? iCoverFile + ".tmp" : iCoverFile;

				// The cover is optional; with no file, neither the 0x82 block nor the .jpg copy is
				// written.
				if (File.Exists(myCover))
				{
					byte[] myBytes = File.ReadAllBytes(myCover);
					File.WriteAllBytes(Path.Combine(iSaveTo, iInfo[0] + ".jpg"), myBytes);
					WriteData(0x82, 0x1000, myBytes);
				}

				// A function block with a 4-byte payload is 9 bytes long, so this value equals the
				// final file length.
				WriteFunc(0x0C, 1, BitConverter.GetBytes((int)iWriter.BaseStream.Position + 9));
			}
			catch (Exception ex)
			{
				// Any I/O or image error ends the build here with its message, and the partly
				// written .umd file stays on disk.
				result = ex.Message;
				return false;
			}
			finally
			{
				if (iWriter != null)
				{
					iWriter.Close();
				}
			}

			result = "";
			return true;
		}

		//第i块内容
		private byte[] GetPiece(int i)
		{
			if (iType == 1)
			{
				//每32K字节一块，最后一块用0补足，每块单独用zlib压缩
				byte[] myPiece = new byte[32768];
				// The last slice copies only what remains, so the rest stays zero; 40028 bytes
				// leaves 7260 bytes in block 1, followed by 25508 zero bytes.
				Array.Copy(iText, i * 32768, myPiece, 0, Math.Min(32768, iText.Length - i * 32768));

				MemoryStream myStream = new MemoryStream();
				DeflaterOutputStream myZip = new DeflaterOutputStream(myStream, new Deflater(Deflater.BEST_COMPRESSION));
				myZip.Write(myPiece, 0, myPiece.Length);
				// Finish flushes the deflater's pending output into myStream; ToArray is read only
				// after that.
				myZip.Finish();
				return myStream.ToArray();
			}

			// Captions are drawn only in LHHMake and only for a non-empty title; otherwise the
			// file's bytes go in unchanged.
			if (iDrawText && ((string)iTitles[i]).Length > 0)
			{
				return DrawText((string)iPictures[i], (string)iTitles[i]);
			}

			return File.ReadAllBytes((string)iPictures[i]);
		}

		//在图片下方加一条白色区域，写上黑色的说明文字
		private byte[] DrawText(string myFile, string myText)
		{
			Image myPicture = Image.FromFile(myFile);
			Font myFont = new Font("宋体", 12);
			Graphics g = Graphics.FromImage(new Bitmap(1, 1));
			ArrayList myStrList = new ArrayList();
			string myStr = "";

			//与封面书名一样按宽度分行
			for (int i = 0; i < myText.Length; i++)
			{
				// Grows the line one char at a time; once it is wider than the picture, the line
				// ends before that char and the char starts the next line.
				myStr = myStr + myText.Substring(i, 1);

				SizeF mySize = g.MeasureString(myStr, myFont);

				if ((int)mySize.Width > myPicture.Width)
				{
					myStrList.Add(myStr.Substring(0, myStr.Length - 1));
					myStr = myText.Substring(i, 1);
				}
			}
			myStrList.Add(myStr);

			// Each line adds one font height plus 3 px below a 3 px gap, and line i is drawn at
			// the matching offset.
			Bitmap myBitmap = new Bitmap(myPicture.Width, myPicture.Height + 3 + (myFont.Height + 3) * myStrList.Count);
			g = Graphics.FromImage(myBitmap);
			g.Clear(Color.White);
			g.DrawImage(myPicture, 0, 0, myPicture.Width, myPicture.Height);

			for (int i = 0; i < myStrList.Count; i++)
			{
				SizeF mySize = g.MeasureString((string)myStrList[i], myFont);
				g.DrawString((string)myStrList[i], myFont, Brushes.Black, (myPicture.Width - mySize.Width)/2, myPicture.Height + 3 + (myFont.Height + 3) * i);
			}

			myPicture.Dispose();

			MemoryStream myStream = new MemoryStream();
			// The result is always re-encoded as JPEG, which matches the JPEG type declared in the
			// 0x0E block.
			myBitmap.Save(myStream, ImageFormat.Jpeg);
			return myStream.ToArray();
		}

		//功能块，后面紧跟它的数据块
		private void WriteData(int myType, int myBase, byte[] myData)
		{
			// IDs fall between myBase and myBase + 0xFFF, so each kind of data block has its own
			// range, for example 0x3000 to 0x3FFF for chapter starts.
			uint myID = (uint)(myBase + iRandom.Next(0x1000));
			byte[] myPayload = BitConverter.GetBytes(myID);

			if (myType == 0x82)
			{
				//封面图片类型 1 = JPEG
				myPayload = new byte[] {1, myPayload[0], myPayload[1], myPayload[2], myPayload[3]};
			}

			// Flag 1 marks a function block whose payload ends in the ID that the following data
			// block carries.
			WriteFunc(myType, 1, myPayload);
			WriteBlock(myID, myData);
		}

		//功能块：# 类型 标志 长度 内容
		private void WriteFunc(int myType, byte myFlag, byte[] myPayload)
		{
			iWriter.Write((byte)0x23);
			iWriter.Write((ushort)myType);
			iWriter.Write(myFlag);
			// The length includes the 5-byte header ('#', 2-byte type, flag, length), so a payload
			// must stay at 250 bytes or less.
			iWriter.Write((byte)(5 + myPayload.Length));
			iWriter.Write(myPayload);
		}

		//数据块：$ 编号 长度 数据
		private void WriteBlock(uint myID, byte[] myData)
		{
			iWriter.Write((byte)0x24);
			iWriter.Write(myID);
			// The length includes the 9-byte header ('$', 4-byte ID, 4-byte length) plus the data.
			iWriter.Write(9 + myData.Length);
			iWriter.Write(myData);
		}

		//最多保留n个字符，不在代理对中间截断
		private static string Cut(string myStr, int n)
		{
			if (myStr.Length <= n)
			{
				return myStr;
			}

			// A high surrogate at the cut point is dropped too; n = 125 with a high surrogate at
			// index 124 returns 124 chars.
			return myStr.Substring(0, char.IsHighSurrogate(myStr[n - 1]) ? n - 1 : n);
		}
	}
}
