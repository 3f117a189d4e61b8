/*
 * Plain holder for one enumerator-driven routine: its IEnumerator, a parent Coroutine, a linked
 * WPF control and a wait flag that starts false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace System.Windows
{
    using Color = System.Windows.Media.Color;
    public class Coroutine
    {
        public Coroutine parent;
        public Control control;
        public IEnumerator enumerator;
        public bool isWait = false;
    }
    }
