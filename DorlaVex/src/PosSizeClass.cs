using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.Win32;
using f = System.Windows.MessageBox;



namespace DorlaVex {
	public class PosSizeClass {
		public List<PosSizeBase> PosSize = new List<PosSizeBase>();

		public PosSizeClass() { }

		public void first(string nm, double posX, double posY, double width, double height) {
			var rc = new PosSizeBase();

			rc.name = nm;
			rc.posSize.posX = posX;
			rc.posSize.posY = posY;
			rc.posSize.width = width;
			rc.posSize.height = height;
			PosSize.Add(rc);
		}

		public void CopyTo(PosSizeClass dst) {
			foreach (var rc in PosSize) {
				var rcB = new PosSizeBase();

				rcB.name = rc.name;

				var rcO = rc.posSize;
				var rcOD = new PosSizeOrg();

				rcOD.posX = rcO.posX;
				rcOD.posY = rcO.posY;
				rcOD.width = rcO.width;
				rcOD.height = rcO.height;
				rcB.posSize = rcOD;
				dst.PosSize.Add(rcB);
			}
		}

		public bool SameAs(PosSizeClass dst) {
			if (PosSize.Count != dst.PosSize.Count)
				return false;

			var rcn = 0;

			foreach (var rcS in PosSize) {
				var rcD = dst.PosSize[rcn];

				if (rcD.name != rcS.name)
					return false;

				var rcO = rcS.posSize;

				if (rcD.posSize.posX != rcO.posX)
					return false;

				if (rcD.posSize.posY != rcO.posY)
					return false;

				if (rcD.posSize.width != rcO.width)
					return false;

				if (rcD.posSize.height != rcO.height)
					return false;

				rcn++;
			}

			return true;
		}

		public async Task<bool> PosSizeRead(bool def) {
			var rcFmt = new XmlSerializer(typeof(List<PosSizeBase>));
			FileStream rc;

			if (def) {
				try {
					rc = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"PosSize.xml", FileMode.Open);
				} catch {
					return false;
				}
			} else {
				var rcDlg = new OpenFileDialog();

				rcDlg.DefaultExt = ".xml";
				rcDlg.Filter = "*.xml|*.xml";

				var rcRslt = rcDlg.ShowDialog();

				if (rcRslt == false)
					return false;

				rc = new FileStream(rcDlg.FileName, FileMode.Open);
			}

			try {
				using (rc) {
					var rcDtr = new StreamReader(rc);

					PosSize = (List<PosSizeBase>)rcFmt.Deserialize(rcDtr);
				}
			} catch (FileNotFoundException) { }


			return true;
		}

		public async Task PosSizeWrite(bool def) {
			var rcError = string.Empty;

			try {
				var rcFmt = new XmlSerializer(typeof(List<PosSizeBase>));
				FileStream rc;

				if (def)
					rc = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"PosSize.xml", FileMode.Create);
				else {
					var rcDlg = new SaveFileDialog();

					rcDlg.DefaultExt = ".xml";
					rcDlg.Filter = "*.xml|*.xml";

					var rcRslt = rcDlg.ShowDialog();

					if (rcRslt == false)
						return;

					rc = new FileStream(rcDlg.FileName, FileMode.Create);
				}

				using (rc) {
					var rcDtw = new StreamWriter(rc);

					rcFmt.Serialize(rcDtw, PosSize);
				}
			} catch (Exception rc1) {
				rcError = rc1.Message;
			}

			if (string.IsNullOrEmpty(rcError) == false)
				f.Show(rcError);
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

			public PosSizeOrg posSize;

			public PosSizeBase() {
				posSize = new PosSizeOrg();
			}
		}
	}
}
