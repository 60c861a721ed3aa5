/*
 * Keeps a list of mode settings plus a separate current mode, seeded with one default entry.
 * CopyTo makes deep copies, and ModeRead and ModeWrite load or save the list as XML in Mode.xml in
 * the application base directory. ModeCurr is never written to or read from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;



namespace DorlaVex {
	public class ModeClass {
		public List<ModeOrg> Mode = new List<ModeOrg>();
		public ModeOrg ModeCurr = new ModeOrg();

		/// <summary>
		/// The seeded entry stays only while no Mode.xml has been loaded, because a successful read
		/// replaces the whole list.
		/// </summary>
		public ModeClass() {
			var org = new ModeOrg();

			org.name = "FullScreenLandscape";
			Mode.Add(org);
		}

		public void CopyTo(ModeClass toClass) {
			// The target gets a new list of new ModeOrg objects, so later edits on either side do
			// not reach the other; ModeCurr is copied into the target's existing object instead.
			toClass.Mode = new List<ModeOrg>();

			foreach (var org in Mode) {
				var copy = new ModeOrg();

				org.CopyTo(copy);
				toClass.Mode.Add(copy);
			}

			ModeCurr.CopyTo(toClass.ModeCurr);
		}

		public enum FingerMode {
			Six,
			Five,
		}

		public enum HandMode {
			Both,
			Right,
			Left,
		}

		public class ModeOrg {
			public string name {
				get;
				set;
			}

			public HandMode handMode {
				get;
				set;
			}

			public FingerMode fingerMode {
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

			public double opacity {
				get;
				set;
			}

			/// <summary>
			/// A new mode is six-finger, both-hand, 1200 by 461, at 0.9 opacity.
			/// </summary>
			public ModeOrg() {
				name = string.Empty;
				handMode = HandMode.Both;
				fingerMode = FingerMode.Six;
				width = 1200;
				height = 461;
				opacity = 0.9;
			}

			public void CopyTo(ModeOrg toOrg) {
				toOrg.name = name;
				toOrg.handMode = handMode;
				toOrg.fingerMode = fingerMode;
				toOrg.width = width;
				toOrg.height = height;
				toOrg.opacity = opacity;
			}
		}

		public async Task<bool> ModeRead() {
			var serializer = new XmlSerializer(typeof(List<ModeOrg>));
			FileStream fs;
			StreamReader sr;

			// If the file cannot be opened, the method returns false and Mode stays as it was.
			try {
				fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"Mode.xml", FileMode.Open);
			} catch {
				return false;
			}

			try {
				using (fs) {
					sr = new StreamReader(fs);
					Mode = (List<ModeOrg>)serializer.Deserialize(sr);
				}
			} catch (FileNotFoundException) { }

			return true;
		}

		public async Task ModeWrite() {
			var errmsg = string.Empty;

			try {
				var serializer = new XmlSerializer(typeof(List<ModeOrg>));
				// FileMode.Create overwrites any existing Mode.xml.
				var fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"Mode.xml", FileMode.Create);
				using (fs) {
					var sw = new StreamWriter(fs);

					serializer.Serialize(sw, Mode);
				}
			} catch (Exception ex) {
				errmsg = ex.Message;
			}

			if (string.IsNullOrEmpty(errmsg) == false) {
			}
		}
	}
}
