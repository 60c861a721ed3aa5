/*
 * Holds one set of typing settings (a key-list number, a guide flag and a speed) and persists it
 * as XML in TypeSetting.xml beside the executable. The constructor starts from defaults of 0, true
 * and 3. TypeSettingRead swaps in the file's values and returns true, or returns false and keeps
 * the current values when the file can't be opened. TypeSettingWrite overwrites the file and
 * catches its own exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ElviVo {
	public class TypeSetting {
		public TypeSetting() {
			this.typeSettingOrg = new TypeSettingOrg();
		}
		/// <summary>
		/// XmlSerializer runs this parameterless constructor before filling in elements, so any
		/// element missing from the XML keeps its default.
		/// </summary>
		public class TypeSettingOrg { //構造体の定義
			public int keyListNo { get; set; }
			public bool guid { get; set; }
			public double speed { get; set; }
			public TypeSettingOrg() {
				keyListNo = 0;
				guid= true;
				speed = 3;
			}
			public void CopyTo(TypeSettingOrg toOrg) {
				toOrg.keyListNo = this.keyListNo;
				toOrg.guid = this.guid;
				toOrg.speed = this.speed;
			}
		}

		public TypeSettingOrg typeSettingOrg;

		/// <summary>
		/// This copies values into the target's existing object rather than sharing a reference, so
		/// later edits to one instance don't reach the other.
		/// </summary>
		public void CopyTo(TypeSetting toClass) {
			this.typeSettingOrg.CopyTo(toClass.typeSettingOrg);
		}

		public async Task<bool> TypeSettingRead() {
			var serializer = new XmlSerializer(typeof(TypeSettingOrg));
			FileStream fs;
			try {
				fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "TypeSetting.xml", FileMode.Open);
			}catch {
				return false;
			}
			try {
				using (fs) {
					var streamReader = new StreamReader(fs);
					// The field now points to a new object, so references taken earlier to
					// typeSettingOrg no longer see the loaded values.
					this.typeSettingOrg = (TypeSettingOrg)serializer.Deserialize(streamReader);
				}
			}catch (FileNotFoundException) {
			}
			return true;
		}

		public async Task TypeSettingWrite() {
			string errmsg = string.Empty;
			try {
				var serializer = new XmlSerializer(typeof(TypeSettingOrg));
				var fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "TypeSetting.xml", FileMode.Create);
				using (fs) {
					var sw = new StreamWriter(fs);
					serializer.Serialize(sw, this.typeSettingOrg);
				}
			}catch(Exception ex) {
				errmsg = ex.Message;
			}
		}
	}
}
