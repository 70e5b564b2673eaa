using System;
using System.Collections.Generic;
using System.Globalization;
using GenericList.Runtime.Reporting.Taltavio.DataExtractor;

namespace Example {
    /// <summary>
    /// 帳票フレームワーク Excel 部の使用例（呼び出し側プログラムの役割だけを行う）
    /// </summary>
    public static class Program {
        public static int Main(string[] args) {
            try {
                switch (args.Length > 0 ? args[0] : "") {
                    case "extract": return Extract(args);
                    case "put": return Put(args);
                }
                Console.Error.WriteLine("usage: Example.exe extract <book> <cell1> <cell2> [sheet] | put <book> <cell> <value>");
                return 2;
            } catch (Exception ex) when (!(ex is IndexOutOfRangeException)) {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        /// <summary>範囲の書式付き文字列を 1 行ずつタブ区切りで表示する</summary>
        private static int Extract(string[] args) {
            BaseExcelDataExtractor extractor = BaseExcelDataExtractor.OpenReadOnly(args[1]);
            try {
                if (args.Length > 4) {
                    extractor.ActiveSheetName = args[4];
                }
                foreach (List<string> row in extractor.GetFormattedDataAsList(args[2], args[3])) {
                    Console.WriteLine(string.Join("\t", row));
                }
            } finally {
                extractor.Close();
            }
            return 0;
        }

        /// <summary>セルに値（数値として読めれば数値）を書き込んで保存する</summary>
        private static int Put(string[] args) {
            double number;
            object value = double.TryParse(args[3], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : args[3];
            BaseExcelDataExtractor extractor = BaseExcelDataExtractor.Open(args[1]);
            extractor.SetData(args[2], value);
            extractor.Close(true);
            return 0;
        }
    }
}
