using System;

namespace cyvania.Controls
{
    // SKELETON: the shared-controls work replaces these bodies.
    public static class ZENMETROMessageBox
    {
        public static bool Confirm(string title, string message) => throw new NotImplementedException();

        public static void Error(string title, string message) => throw new NotImplementedException();

        public static void Info(string title, string message) => throw new NotImplementedException();

        public static void Success(string title, string message) => throw new NotImplementedException();
    }
}
