/*
 * Loads and saves a list of caption/key-string pairs as XML in KeyList.xml beside the executable.
 * KeyListRead replaces keyListList with the file's contents and returns true. If the file can't be
 * opened, it adds a built-in entry, saves the list through KeyListWrite and returns false.
 * KeyListWrite overwrites the file and shows any error in a message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ElviVo {
	public class KeyList {
		private string captionOrg = "75音";
		private string keyListO = "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもや、ゆんよらりるれろわゐ。ゑをがぎぐげござじずぜぞだぢづでどばびぶべぼぱぴぷぺぽ";
		public List<KeyListOrg> keyListList = new List<KeyListOrg>();
		public class KeyListOrg { //構造体の定義
			public string caption { get; set; }
			public string keyList { get; set; }
		}

		public async Task<bool> KeyListRead() {
			var serializer = new XmlSerializer(typeof(List<KeyListOrg>));
			FileStream fs;
			try {
				fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "KeyList.xml", FileMode.Open);
			} catch {
				// Any exception from opening the file lands here. The default entry is appended to
				// whatever the list already holds, then written so the file exists on the next
				// read.
				var keyListOrg = new KeyListOrg();
				keyListOrg.caption = captionOrg;
				keyListOrg.keyList = keyListO;
				keyListList.Add(keyListOrg);
				KeyListWrite();
				return false;
			}
			try {
				using (fs) {
					var streamReader = new StreamReader(fs);
					// This replaces the whole list, so entries added before the call are dropped.
					// Only FileNotFoundException is caught, so other failures, such as malformed
					// XML, surface through the returned task.
					keyListList = (List<KeyListOrg>)serializer.Deserialize(streamReader);
				}
			}catch (FileNotFoundException) {
			}
			return true;
		}

		public async Task KeyListWrite() {
			string errmsg = string.Empty;
			try {
				var serializer = new XmlSerializer(typeof(List<KeyListOrg>));
				var fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "KeyList.xml", FileMode.Create);
				using (fs) {
					var sw = new StreamWriter(fs);
					serializer.Serialize(sw, keyListList);
				}
			}catch(Exception ex) {
				errmsg = ex.Message;
			}
			if (!string.IsNullOrEmpty(errmsg)) {
				System.Windows.MessageBox.Show(errmsg);
			}
		}
	}
}
