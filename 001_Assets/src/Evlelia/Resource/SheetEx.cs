/*
 * Reads a table from a binary obtained by name through Resource.GetInstance().GetRsBinary. The
 * first four bytes give the column count in big-endian order, and each following byte is
 * transformed on its own. The result is read as UTF-8 text and split on commas into one flat,
 * row-major cell array. GetString indexes that array, while GetInteger and GetFloat parse its
 * result and fall back to -1 or 0.0f. All getters read state filled by SetData, so it must return
 * true first.
 */
using System;
using System.Text;
using UnityEngine;

namespace Evlelia
{
    public class SheetEx : Sheet
    {
        /// <summary>
        /// バイナリデータ
        /// </summary>
        private RsBinary f_rsBinary;

        /// <summary>
        /// セルの最大行数
        /// </summary>
        private int f_maxRows;

        /// <summary>
        /// セルの最大列数
        /// </summary>
        private int f_maxColumns;

        /// <summary>
        /// セルのデータ
        /// </summary>
        private string[] f_cells;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SheetEx()
        {
        }

        /// <summary>
        /// バイナリデータ設定
        /// </summary>
        /// <param name="binaryName">バイナリファイル名</param>
        /// <returns></returns>
        public bool SetData(string binaryName)
        {
            // A null name, or a name for which GetRsBinary returns null, yields false and leaves
            // the earlier cells and counts as they were.
            if (null == binaryName)
            {
                return false;
            }
            
            f_rsBinary = Resource.GetInstance().GetRsBinary(binaryName);
            
            if (null != f_rsBinary)
            {
                byte[] buffer = f_rsBinary.GetBuffer();
                f_maxColumns = ToInt32(buffer, 0);
                
                byte[] cutbuffer = new byte[buffer.Length - 4];
                int temp = 0;
                for (int i = 0; i < cutbuffer.Length; i++)
                {
                    // Each byte is XORed with 0xAA and then rotated left by five bits within the
                    // byte. For example, 0xAB gives 0x01, whose left shift is 0x20 and right shift
                    // 0x00, so the output byte is 0x20.
                    temp = (int)(buffer[i + 4] & (int)0xff);
                    temp ^= 0xAA;
                    int a = (temp << 5); // 上5bit
                    int b = (temp >> 3); // 下3bit
                    cutbuffer[i] = (byte)((a & 0xff) | (b & 0xff));
                }
                string text = System.Text.Encoding.UTF8.GetString(cutbuffer);
                // Every comma splits, so a trailing comma adds one empty cell. There is no
                // quoting, so a cell cannot contain a comma.
                f_cells = text.Split(new char[] {','});
                // Integer division drops a partial last row from the count: 7 cells over 3 columns
                // give 2 rows.
                f_maxRows = f_cells.Length / f_maxColumns;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// 整数値取得
        /// </summary>
        /// <param name="column">列番号</param>
        /// <param name="row">行番号</param>
        /// <returns>整数値</returns>
        public override int GetInteger(int column, int row)
        {
            // A missing cell, an empty cell and any text int.Parse rejects all give -1, so a
            // stored -1 cannot be told apart from a failure.
            string temp = GetString(column, row);

            if (!string.IsNullOrEmpty(temp))
            {
                try
                {
                    return int.Parse(temp);
                }
                catch
                {
                    return -1;
                }
            }
            
            return -1;
        }

        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <param name="column">列番号</param>
        /// <param name="row">行番号</param>
        /// <returns>文字列</returns>
        public override string GetString(int column, int row)
        {
            if (CheckLimit(column, row))
            {
                // Row-major index: column 1, row 2 with 3 columns gives 1 + 3 × 2 = 7. The length
                // check returns an empty string when the index passes the last cell.
                int position = column + f_maxColumns * row;
                if (position < f_cells.Length)
                {
                    return f_cells[position];
                }
            }
            else
            {
            }
            
            return string.Empty;
        }

        /// <summary>
        /// 浮動小数値取得
        /// </summary>
        /// <param name="column">列番号</param>
        /// <param name="row">行番号</param>
        /// <returns>浮動小数値</returns>
        public override float GetFloat(int column, int row)
        {
            string temp = GetString(column, row);

            if (!string.IsNullOrEmpty(temp))
            {
                try
                {
                    // InvariantCulture makes '.' the decimal separator regardless of the device's
                    // locale. Unparsable text gives 0.0f, as does an empty cell.
                    return float.Parse(temp, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    return 0.0f;
                }
            }
            
            return 0.0f;
        }

        /// <summary>
        /// 列の最大数取得
        /// </summary>
        /// <returns>列の最大数</returns>
        public int GetMaxOfColumns()
        {
            return f_maxColumns;
        }

        /// <summary>
        /// 行の最大数取得
        /// </summary>
        /// <returns>行の最大数</returns>
        public int GetMaxOfRows()
        {
            return f_maxRows;
        }

        public override int GetColumnMax() { return GetMaxOfColumns(); }
        public override int GetRowMax() { return GetMaxOfRows(); }

        /// <summary>
        /// 指定されたバイト配列に格納されているデータを32bit整数に変換する
        /// </summary>
        /// <param name="bytes">データが格納されている配列</param>
        /// <param name="startIndex">変換を開始する位置</param>
        /// <returns>変換した値</returns>
        private int ToInt32(byte[] bytes, int startIndex)
        {
            // On a little-endian host the four bytes are copied and reversed before conversion, so
            // the header is read as big-endian either way. For example, bytes 00 00 00 03 give 3.
            if (BitConverter.IsLittleEndian)
            {
                byte[] val = new byte[4];
                //バイトコードとデータが違う場合があるので4バイトで組み立てを行う
                for (int i = 0; i < 4; ++i)
                {
                    val[i] = bytes[i + startIndex];
                }
                Array.Reverse(val);
                return BitConverter.ToInt32(val, 0);
            }
            else
            {
                return BitConverter.ToInt32(bytes, startIndex);
            }
        }

        /// <summary>
        /// listの要素数制限チェック
        /// </summary>
        /// <param name="column">列番号</param>
        /// <param name="row">行番号</param>
        /// <returns>true: 範囲内, false: 範囲外</returns>
        private bool CheckLimit(int column, int row)
        {
            // Rejects only negative indices and values above the stored maxima; GetString still
            // checks the index against the cell count.
            if (0 <= row && 0 <= column && row <= f_maxRows && column <= f_maxColumns)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// エンディアン
        /// </summary>
        public enum Endian
        {
            Little = 0,
            Big,
        }

    }

}
