using System;

namespace ZenreTix.Ribbon.Outlook {
	[System.Diagnostics.DebuggerNonUserCode]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
	internal sealed partial class Globals {
		static Microsoft.Office.Tools.Outlook.Factory _factory = null;

		private Globals() {
		}

		internal static OutlookAddIn OutlookAddIn {
			get {
				return Globals._OutlookAddIn;
			}
			set {
				if ((_OutlookAddIn == null)) {
					Globals._OutlookAddIn = value;
				} else {
					throw new System.NotSupportedException();
				}
			}
		}

		internal static Microsoft.Office.Tools.Outlook.Factory Factory {
			get {
				return Globals._factory;
			}
			set {
				if ((Globals._factory == null)) {
					Globals._factory = value;
				} else {
					throw new System.NotSupportedException();
				}
			}
		}

		internal static ThisRibbonCollection Ribbons {
			get {
				if ((Globals._ThisRibbonCollection == null)) {
					Globals._ThisRibbonCollection = new ThisRibbonCollection(Globals._factory.GetRibbonFactory());
				}
				return Globals._ThisRibbonCollection;
			}
		}

		internal static ZenreTix.Ribbon.Outlook.ThisFormRegionCollection FormRegions {
			get {
				if ((Globals._ThisFormRegionCollection == null)) {
					Globals._ThisFormRegionCollection = new ThisFormRegionCollection(OutlookAddIn.GetFormRegions());
				}
				return Globals._ThisFormRegionCollection;
			}
		}
	}
}
