using System;
using System.Collections.Generic;

namespace MELBELIO.Scripts.Common
{
    // SKELETON: the print work replaces this.
    public class PrintModule
    {
        public enum PrintMode { 라벨, 영수증 }

        public PrintMode printMode;
        public List<object[][]> OrderLIst;
        public List<object[]> DataList { get; set; }

        public void setFormMagin(int left, int right, int top, int bottom) => throw new NotImplementedException();

        public void setPrinterName(string printerName) => throw new NotImplementedException();

        public void print(string zplYN) => throw new NotImplementedException();
    }
}
