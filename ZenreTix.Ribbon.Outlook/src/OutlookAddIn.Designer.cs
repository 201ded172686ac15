using System;
using System.Collections.Generic;

namespace ZenreTix.Ribbon.Outlook {
	/// <summary>The VSTO add-in class Outlook loads: the runtime constructs it with its Factory and a service provider giving the Application.</summary>
	public sealed partial class OutlookAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase {
		internal Microsoft.Office.Interop.Outlook.Application Application;

		public OutlookAddIn(Microsoft.Office.Tools.Outlook.Factory factory, IServiceProvider serviceProvider)
			: base(factory, serviceProvider, "AddIn", "OutlookAddIn") {
			Globals.Factory = factory;
		}

		protected override void Initialize() {
			base.Initialize();
			this.Application = this.GetHostItem<Microsoft.Office.Interop.Outlook.Application>(typeof(Microsoft.Office.Interop.Outlook.Application), "Application");
			Globals.OutlookAddIn = this;
			this.Startup += new EventHandler(this.OutlookAddIn_Startup);
			this.Shutdown += new EventHandler(this.OutlookAddIn_Shutdown);
		}

		internal IList<Microsoft.Office.Tools.Outlook.IFormRegion> GetFormRegions() {
			return new List<Microsoft.Office.Tools.Outlook.IFormRegion>();
		}
	}

	internal sealed partial class Globals {
		private static OutlookAddIn _OutlookAddIn;
		private static ThisRibbonCollection _ThisRibbonCollection;
		private static ThisFormRegionCollection _ThisFormRegionCollection;
	}

	internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase {
		internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : base(factory) {
		}
	}

	internal sealed partial class ThisFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase {
		public ThisFormRegionCollection(IList<Microsoft.Office.Tools.Outlook.IFormRegion> list) : base(list) {
		}
	}
}
