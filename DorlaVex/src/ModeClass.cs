using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;



namespace DorlaVex {
	public class ModeClass {
		public List<ModeOrg> Mode = new List<ModeOrg>();
		public ModeOrg ModeCurr = new ModeOrg();

		public ModeClass() {
			var rc = new ModeOrg();

			rc.name = "FullScreenLandscape";
			Mode.Add(rc);
		}

		public void CopyTo(ModeClass toClass) {
			toClass.Mode = new List<ModeOrg>();

			foreach (var rc in Mode) {
				var rcd = new ModeOrg();

				rc.CopyTo(rcd);
				toClass.Mode.Add(rcd);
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
			var rcFmt = new XmlSerializer(typeof(List<ModeOrg>));
			FileStream rc;
			StreamReader rcDtr;

			try {
				rc = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"Mode.xml", FileMode.Open);
			} catch {
				return false;
			}

			try {
				using (rc) {
					rcDtr = new StreamReader(rc);
					Mode = (List<ModeOrg>)rcFmt.Deserialize(rcDtr);
				}
			} catch (FileNotFoundException) { }

			return true;
		}

		public async Task ModeWrite() {
			var rcError = string.Empty;

			try {
				var rcFmt = new XmlSerializer(typeof(List<ModeOrg>));
				var rc = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"Mode.xml", FileMode.Create);
				using (rc) {
					var rcDtw = new StreamWriter(rc);

					rcFmt.Serialize(rcDtw, Mode);
				}
			} catch (Exception rc1) {
				rcError = rc1.Message;
			}

			if (string.IsNullOrEmpty(rcError) == false) {
			}
		}
	}
}
