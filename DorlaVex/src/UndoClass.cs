/*
 * Keeps an editor's current edit state in its fields and saves copies of it on two stacks for undo
 * and redo. Each snapshot is a new UndoClass holding the start point, cursor, length, prior
 * string, both kana flags and the full text. pop and repop move the current state onto one stack
 * and restore the top of the other, so undo then redo returns to the same state.
 */
using System;
using System.Collections.Generic;

namespace DorlaVex
{
    public class UndoClass
    {
        //変数定義
        public Stack<UndoClass> UndoStack = new Stack<UndoClass>();		//元に戻す用スタック
        public Stack<UndoClass> RedoStack = new Stack<UndoClass>();		//やり直し用スタック

        public int st { get;set; }          //開始地点
        public int pos { get; set; }         //カーソル移動前の地点
        public int len { get; set; }         //変換文字列の長さ
        public string restr;        //変換去れる前の文字列
        public string allstr { get; set; }      //編集エリアに表示されてる全ての文字列
        public bool kanaMode;       //仮名モード
        public bool kanaHenkan;     //変換モード

        public UndoClass()
        {
            st = 0;
            pos = 0;
            len = 0;
            restr = String.Empty;
            kanaMode = true;
            kanaHenkan = false;
            allstr = String.Empty;
        }

        /// <summary>
        /// Copies the current fields, with allstr set to str, onto UndoStack, so set the fields
        /// before calling; RedoStack is untouched, so clearing it is reclear's job.
        /// </summary>
        public void push(string str)
        {
            allstr = str;
                
            UndoClass ucl = new UndoClass();
            ucl.st = st;
            ucl.pos = pos;
            ucl.len = len;
            ucl.restr = restr;
            ucl.kanaMode = kanaMode;
            ucl.kanaHenkan = kanaHenkan;
            ucl.allstr = allstr;
            UndoStack.Push(ucl);
        }

        /// <summary>
        /// Returns str unchanged if UndoStack is empty. Example: undo top holds "ab" and the text
        /// is "abc"; pop("abc") saves "abc" to RedoStack and returns "ab".
        /// </summary>
        public string pop(string str)
        {
            if (UndoStack.Count == 0)
            {
                return str;
            }

            allstr = str;

            UndoClass ucl1 = new UndoClass();
            ucl1.st = st;
            ucl1.pos = pos;
            ucl1.len = len;
            ucl1.restr = restr;
            ucl1.kanaMode = kanaMode;
            ucl1.kanaHenkan = kanaHenkan;
            ucl1.allstr = allstr;
            RedoStack.Push(ucl1);

            UndoClass ucl2 = UndoStack.Pop();
            st = ucl2.st;
            pos = ucl2.pos;
            len = ucl2.len;
            restr = ucl2.restr;
            kanaMode = ucl2.kanaMode;
            kanaHenkan = ucl2.kanaHenkan;
            allstr = ucl2.allstr;

            return allstr;
        }

        /// <summary>
        /// Mirrors pop with the stacks swapped, and returns str unchanged when RedoStack is empty.
        /// </summary>
        public string repop(string str)
        {
            if (RedoStack.Count == 0)
            {
                return str;
            }

            allstr = str;

            UndoClass ucl1 = new UndoClass();
            ucl1.st = st;
            ucl1.pos = pos;
            ucl1.len = len;
            ucl1.restr = restr;
            ucl1.kanaMode = kanaMode;
            ucl1.kanaHenkan = kanaHenkan;
            ucl1.allstr = allstr;
            UndoStack.Push(ucl1);

            UndoClass ucl2 = RedoStack.Pop();
            st = ucl2.st;
            pos = ucl2.pos;
            len = ucl2.len;
            restr = ucl2.restr;
            kanaMode = ucl2.kanaMode;
            kanaHenkan = ucl2.kanaHenkan;
            allstr = ucl2.allstr;

            return allstr;
        }

        public void reclear()
        {
            RedoStack.Clear();
        }
    }
}
