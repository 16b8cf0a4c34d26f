/*
 * Sorts ListView rows by the text of one column, either as plain text or as a date parsed in the
 * current culture, and shows the sort direction as an arrow on that column's header. Setting
 * Column picks the column and the direction together, and both Compare and SetSortIcons read that
 * shared state, so Column must be set before sorting and before the headers are redrawn.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CertImportTool
{
	/// <summary>
	/// ListView の項目を列の値で比較するクラス
	/// </summary>
	public class ListViewItemComparer : IComparer
	{
		/// <summary>
		/// 列の値の比較方法
		/// </summary>
		public enum ComparerMode
		{
			/// <summary>文字列として比較します。</summary>
			String,
			/// <summary>日時として比較します。</summary>
			DateTime
		}

		// 並び順を示すために列見出しの末尾に付ける印
		private const string AscendingMark = " ▲";
		/// <summary>
		/// Both marks have the same length, which is why SetSortIcons can cut off either one using
		/// AscendingMark.Length.
		/// </summary>
		private const string DescendingMark = " ▼";

		/// <summary>
		/// Stays -1 until Column is first set, and no header has that index, so SetSortIcons marks
		/// no header until then.
		/// </summary>
		private int column = -1;
		private SortOrder order = SortOrder.None;

		/// <summary>
		/// 列ごとの比較方法を列の順に取得または設定します。
		/// </summary>
		public ComparerMode[] ColumnModes { get; set; }

		/// <summary>
		/// 並び替える列の番号を取得または設定します。
		/// </summary>
		public int Column
		{
			get { return column; }
			// The direction is worked out before column is overwritten, because the check compares
			// the new value with the old column. Setting 2, 2, 2, 0 gives Ascending, Descending,
			// Ascending, Ascending.
			set {
				// 並び替え済みの列なら逆順に、別の列なら昇順にする
				order = (value == column && order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
				column = value;
			}
		}

		/// <summary>
		/// 2 つの ListViewItem を Column の列の値で比較します。
		/// </summary>
		public int Compare(object x, object y)
		{
			// ColumnModes needs an entry at every index that Column can take.
			string textX = ((ListViewItem)x).SubItems[column].Text;
			string textY = ((ListViewItem)y).SubItems[column].Text;
			int result;
			// In DateTime mode both texts must parse in the current culture, or DateTime.Parse
			// throws FormatException.
			if (ColumnModes[column] == ComparerMode.DateTime) {
				// GetExpirationDateString() は現在のカルチャで書かれている
				result = System.DateTime.Compare(System.DateTime.Parse(textX), System.DateTime.Parse(textY));
			} else {
				result = string.Compare(textX, textY);
			}
			// Negating the result reverses the order for Descending.
			return (order == SortOrder.Descending) ? -result : result;
		}

		/// <summary>
		/// 並び替えた列と向きを列見出しに表示し、他の列見出しからは消します。
		/// </summary>
		/// <param name="listView">列見出しを設定する ListView</param>
		public void SetSortIcons(ListView listView)
		{
			foreach (ColumnHeader header in listView.Columns) {
				string text = header.Text;
				if (text.EndsWith(AscendingMark) || text.EndsWith(DescendingMark)) {
					text = text.Substring(0, text.Length - AscendingMark.Length);
				}
				if (header.Index == column) {
					text += (order == SortOrder.Ascending) ? AscendingMark : DescendingMark;
				}
				header.Text = text;
			}
		}
	}
}
