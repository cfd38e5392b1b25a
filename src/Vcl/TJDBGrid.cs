using Borland.Delphi;
using Borland.Vcl;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TorveLix.Vcl
{
	// The published grid component.
	[TUnitName("TorveLix.Vcl.JDBGrid")]
	public class TJDBGrid : TJCustomDBGrid
	{
		public TJDBGrid(Component AOwner) : base(AOwner)
		{
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		[System.CLSCompliantAttribute(false)]
		public class TJDBGridFactory : GridFactory
		{
			public static new TJDBGridFactory Instance;

			public TJDBGridFactory() : base()
			{
				FInstanceTypeHandle = typeof(TJDBGrid).TypeHandle;
				FClassParent = GridFactory.Instance;
			}
			static TJDBGridFactory()
			{
				Instance = new TJDBGridFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TJDBGrid).TypeHandle);
			}
			public override object Create(Component AOwner)
			{
				object InstanceAsObject = new TJDBGrid(AOwner);
				return InstanceAsObject;
			}
		}
	}
}
