/*
 * Stores named rectangles, each a position and a size, in an ordered list. Entries are added with
 * first, deep-copied with CopyTo, and compared with SameAs. PosSizeRead and PosSizeWrite load or
 * save the whole list as XML. With def true they use PosSize.xml in the application base
 * directory; otherwise the user picks the file through an open or save dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Windows;



namespace DorlaVex {
	public class PosSizeClass {
		public List<PosSizeBase> PosSize = new List<PosSizeBase>();

		public PosSizeClass() { }

		/// <summary>
		/// Appends without checking for an existing name, so calling it twice with the same name
		/// gives two entries.
		/// </summary>
		public void first(string nm, double posX, double posY, double width, double height) {
			var pos = new PosSizeBase();

			pos.name = nm;
			pos.posSize.posX = posX;
			pos.posSize.posY = posY;
			pos.posSize.width = width;
			pos.posSize.height = height;
			PosSize.Add(pos);
		}

		/// <summary>
		/// Appends to dst without clearing it, so copying into a non-empty target leaves the old
		/// entries in front.
		/// </summary>
		public void CopyTo(PosSizeClass dst) {
			foreach (var pos in PosSize) {
				var copy = new PosSizeBase();

				copy.name = pos.name;

				var org = pos.posSize;
				var orgCopy = new PosSizeOrg();

				orgCopy.posX = org.posX;
				orgCopy.posY = org.posY;
				orgCopy.width = org.width;
				orgCopy.height = org.height;
				copy.posSize = orgCopy;
				dst.PosSize.Add(copy);
			}
		}

		/// <summary>
		/// The comparison depends on order and uses exact double equality: the same two entries in
		/// swapped order give false, and so do a posX of 10 and one of 10.0000001.
		/// </summary>
		public bool SameAs(PosSizeClass dst) {
			if (PosSize.Count != dst.PosSize.Count)
				return false;

			var index = 0;

			foreach (var pos in PosSize) {
				var dstPos = dst.PosSize[index];

				if (dstPos.name != pos.name)
					return false;

				var org = pos.posSize;

				if (dstPos.posSize.posX != org.posX)
					return false;

				if (dstPos.posSize.posY != org.posY)
					return false;

				if (dstPos.posSize.width != org.width)
					return false;

				if (dstPos.posSize.height != org.height)
					return false;

				index++;
			}

			return true;
		}

		public async Task<bool> PosSizeRead(bool def) {
			var serializer = new XmlSerializer(typeof(List<PosSizeBase>));
			FileStream fs;

			// The default path returns false if the file cannot be opened; the dialog path returns
			// false only when the dialog is cancelled.
			if (def) {
				try {
					fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"PosSize.xml", FileMode.Open);
				} catch {
					return false;
				}
			} else {
				var dlg = new OpenFileDialog();

				dlg.DefaultExt = ".xml";
				dlg.Filter = "*.xml|*.xml";

				if (dlg.ShowDialog() == false)
					return false;

				fs = new FileStream(dlg.FileName, FileMode.Open);
			}

			try {
				using (fs) {
					var sr = new StreamReader(fs);

					// The loaded list replaces PosSize completely.
					PosSize = (List<PosSizeBase>)serializer.Deserialize(sr);
				}
			} catch (FileNotFoundException) { }


			return true;
		}

		public async Task PosSizeWrite(bool def) {
			var errmsg = string.Empty;

			try {
				var serializer = new XmlSerializer(typeof(List<PosSizeBase>));
				FileStream fs;

				// FileMode.Create overwrites any existing file at either path.
				if (def)
					fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"PosSize.xml", FileMode.Create);
				else {
					var dlg = new SaveFileDialog();

					dlg.DefaultExt = ".xml";
					dlg.Filter = "*.xml|*.xml";

					// A cancelled save dialog leaves without writing anything and without showing
					// a message.
					if (dlg.ShowDialog() == false)
						return;

					fs = new FileStream(dlg.FileName, FileMode.Create);
				}

				using (fs) {
					var sw = new StreamWriter(fs);

					serializer.Serialize(sw, PosSize);
				}
			} catch (Exception ex) {
				errmsg = ex.Message;
			}

			// Any exception from serializing or opening the file is only reported in a message
			// box.
			if (string.IsNullOrEmpty(errmsg) == false)
				MessageBox.Show(errmsg);
		}

		public class PosSizeOrg {
			public double posX {
				get;
				set;
			}

			public double posY {
				get;
				set;
			}

			public double width {
				get;
				set;
			}

			public double height {
				get;
				set;
			}

			/// <summary>
			/// A new entry sits at the origin with zero size.
			/// </summary>
			public PosSizeOrg() {
				posX = 0;
				posY = 0;
				width = 0;
				height = 0;
			}
		}

		public class PosSizeBase {
			public string name {
				get;
				set;
			}

			/// <summary>
			/// The XML serializer writes and reads this public field along with the properties.
			/// </summary>
			public PosSizeOrg posSize;

			/// <summary>
			/// Every entry starts with its own PosSizeOrg, so posSize is not null after
			/// construction.
			/// </summary>
			public PosSizeBase() {
				posSize = new PosSizeOrg();
			}
		}
	}
}
