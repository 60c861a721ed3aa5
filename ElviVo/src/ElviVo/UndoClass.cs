/*
 * Keeps undo and redo history for an editing state: a text plus st, pos, len, restr and two kana
 * flags. The instance's own fields are the current state, and push stores a snapshot of them on
 * UndoStack. pop saves the current state to RedoStack, restores the newest undo snapshot and
 * returns its text. repop does the same in the opposite direction. reclear empties only the redo
 * history.
 */
using System.Collections.Generic;

namespace ElviVo {
	public class UndoClass{
		public int st { get; set; }
		public int pos { get; set; }
		public int len { get; set; }
		public string restr;
		public bool kanaMode;
		public bool kanaHenkan;
		public string allstr { get; set; }

		/// <summary>
		/// Snapshots are separate UndoClass instances, each with its own stacks, which stay empty.
		/// </summary>
		public Stack<UndoClass> UndoStack = new Stack<UndoClass>();
		public Stack<UndoClass> RedoStack = new Stack<UndoClass>();

		public UndoClass() {
			st = 0;
			pos = 0;
			len = 0;
			restr = string.Empty;
			kanaMode = true;
			kanaHenkan = false;
			allstr = string.Empty;
		}

		/// <summary>
		/// For example, push("ab") with pos 2, then editing to "abc", then pop("abc") returns "ab"
		/// with pos 2 again, and repop("ab") returns "abc". push does not clear RedoStack; that
		/// takes a call to reclear.
		/// </summary>
		public void push(string str) {
			allstr = str;
			UndoClass undoClass = new UndoClass();
			undoClass.st = st;
			undoClass.pos = pos;
			undoClass.len = len;
			undoClass.restr = restr;
			undoClass.kanaMode = kanaMode;
			undoClass.kanaHenkan = kanaHenkan;
			undoClass.allstr = allstr;
			UndoStack.Push(undoClass);
		}

		public string pop(string str) {
			// With no history, nothing changes and the caller's text comes back as given.
			if (UndoStack.Count == 0) return str;
			allstr = str;
			UndoClass undoClassm = new UndoClass();
			undoClassm.st = st;
			undoClassm.pos = pos;
			undoClassm.len = len;
			undoClassm.restr = restr;
			undoClassm.kanaMode = kanaMode;
			undoClassm.kanaHenkan = kanaHenkan;
			undoClassm.allstr = allstr;
			// The current state is saved before restoring, so a following repop can return to it.
			RedoStack.Push(undoClassm);
			var undoClass = UndoStack.Pop();
			st = undoClass.st;
			pos = undoClass.pos;
			len = undoClass.len;
			restr = undoClass.restr;
			kanaMode = undoClass.kanaMode;
			kanaHenkan = undoClass.kanaHenkan;
			allstr = undoClass.allstr;
			return allstr;
		}
		public string repop(string str) {
			if (RedoStack.Count == 0) return str;
			allstr = str;
			UndoClass undoClassm = new UndoClass();
			undoClassm.st = st;
			undoClassm.pos = pos;
			undoClassm.len = len;
			undoClassm.restr = restr;
			undoClassm.kanaMode = kanaMode;
			undoClassm.kanaHenkan = kanaHenkan;
			undoClassm.allstr = allstr;
			UndoStack.Push(undoClassm);
			var undoClass = RedoStack.Pop();
			st = undoClass.st;
			pos = undoClass.pos;
			len = undoClass.len;
			restr = undoClass.restr;
			kanaMode = undoClass.kanaMode;
			kanaHenkan = undoClass.kanaHenkan;
			allstr = undoClass.allstr;
			return allstr;
		}

		public void reclear() {
			RedoStack.Clear();
		}
	}
}
