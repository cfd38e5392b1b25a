using Borland.Delphi;

namespace TorveLix.Vcl.Units
{
	// Unit BtnGlyph: the glyph cache that every button glyph shares.
	[TUnitName("TorveLix.Vcl.BtnGlyph")]
	public sealed class BtnGlyph
	{
		public static TGlyphCache GlyphCache;
	}
}

namespace TorveLix.Vcl
{
	// Metaclasses that the class-method helpers of these classes take.
	public partial class TButtonGlyph
	{
		public class ButtonGlyphClass : ClassRef
		{
			public ButtonGlyphClass() : base()
			{
				FInstanceTypeHandle = typeof(TButtonGlyph).TypeHandle;
			}
		}
	}

	public partial class TGlyphCache
	{
		public class GlyphCacheClass : ClassRef
		{
			public GlyphCacheClass() : base()
			{
				FInstanceTypeHandle = typeof(TGlyphCache).TypeHandle;
			}
		}
	}

	public partial class TJBookmarkList
	{
		public class BookmarkListClass : ClassRef
		{
			public BookmarkListClass() : base()
			{
				FInstanceTypeHandle = typeof(TJBookmarkList).TypeHandle;
			}
		}
	}
}
