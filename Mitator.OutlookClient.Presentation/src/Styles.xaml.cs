using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shapes;

namespace Mitator.OutlookClient.Presentation
{
    public class Styles : ResourceDictionary, IComponentConnector
    {
        internal Rectangle rect2;

        internal Ellipse circle4;

        internal Ellipse circle6;

        internal Polygon polygon8;

        internal Canvas g16;

        internal Polygon polygon10;

        internal Polygon polygon12;

        internal Path path14;

        private bool _contentLoaded;

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocater = new Uri("/Mitator.OutlookClient.Presentation;component/controls/styles.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    {
                        this.rect2 = (Rectangle) target;
                        return;
                    }
                case 2:
                    {
                        this.circle4 = (Ellipse) target;
                        return;
                    }
                case 3:
                    {
                        this.circle6 = (Ellipse) target;
                        return;
                    }
                case 4:
                    {
                        this.polygon8 = (Polygon) target;
                        return;
                    }
                case 5:
                    {
                        this.g16 = (Canvas) target;
                        return;
                    }
                case 6:
                    {
                        this.polygon10 = (Polygon) target;
                        return;
                    }
                case 7:
                    {
                        this.polygon12 = (Polygon) target;
                        return;
                    }
                case 8:
                    {
                        this.path14 = (Path) target;
                        return;
                    }
            }
            this._contentLoaded = true;
        }
    }
}
