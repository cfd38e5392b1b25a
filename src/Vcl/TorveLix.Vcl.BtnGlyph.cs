/*
 * Keeps image lists shared by glyph size: GetList returns the cached list whose width and height
 * match, or creates and caches one, and ReturnList frees a list once it holds no glyphs. Each
 * TGlyphList uses a bit set to track which image slots are occupied, so AddMasked reuses slots
 * freed by Delete before appending new ones. Count reflects occupied slots, which is what
 * ReturnList checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Borland.Delphi;
using Borland.Vcl;

namespace TorveLix.Vcl
{
	[Borland.Delphi.TUnitName("TorveLix.Vcl.BtnGlyph")]
	public partial class TGlyphCache : System.IDisposable
	{
		/// <summary>
		/// Holds TGlyphList instances; if lists are obtained only through GetList, there is at most
		/// one list per width and height pair.
		/// </summary>
		internal Borland.Vcl.TList GlyphLists;
		protected internal bool Disposed_;
		
		public TGlyphCache() : base()
		{
			GlyphLists = new Borland.Vcl.TList();
		}
		
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				GlyphLists.Free();
				Disposed_ = true;
			}
		}
		
		public TGlyphList GetList(int AWidth, int AHeight)
		{
			TGlyphList result = default(TGlyphList);
			// Searches from the last list to the first; with two lists, i takes 1 then 0, and the
			// loop stops at -1.
			int i = GlyphLists.Count - 1;
			if (i >= 0)
			{
				do
				{
					TGlyphList item = GlyphLists.get_Items(i) as TGlyphList;
					if (AWidth == item.Width)
					{
						if (AHeight == item.Height)
						{
							result = item;
							return result;
						}
					}
					i = i - 1;
				} while (i != -1);
			}
			// When nothing matches, including when the cache is empty, a new list is created and
			// registered, so later requests for the same size get this same list.
			result = new TGlyphList(AWidth, AHeight, TGlyphList.CreateFlags.None);
			GlyphLists.Add(result);
			return result;
		}
		
		public void ReturnList(TGlyphList List)
		{
			// Lists that still hold glyphs stay cached, and a null argument is ignored.
			if (List != null && List.Count == 0)
			{
				GlyphLists.Remove(List);
				List.Free();
			}
		}
		
		public bool Empty()
		{
			bool result = default(bool);
			result = GlyphLists.Count == 0;
			return result;
		}
		
		public void Free()
		{
			TObjectHelper.Free(this);
		}
		
		[return: TAliasType(typeof(ClassRef))]
		public ClassRef ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		
		[TMethod(4u)]
		public static string ClassName(TGlyphCache.GlyphCacheClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}
		
		[TMethod(4u)]
		public static bool ClassNameIs(TGlyphCache.GlyphCacheClass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}
		
		[TMethod(4u)]
		[return: TAliasType(typeof(ClassRef))]
		public static ClassRef ClassParent(TGlyphCache.GlyphCacheClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}
		
		[TMethod(4u)]
		public static Type ClassInfo(TGlyphCache.GlyphCacheClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}
		
		[TMethod(4u)]
		public static bool InheritsFrom(TGlyphCache.GlyphCacheClass Self, ClassRef AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
		
		[TMethod(4u)]
		public static MemberInfo MethodAddress(TGlyphCache.GlyphCacheClass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}
		
		[TMethod(4u)]
		public static string MethodName(TGlyphCache.GlyphCacheClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}
		
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
	}

	[Borland.Delphi.TUnitName("TorveLix.Vcl.BtnGlyph")]
	public class TGlyphList : Borland.Vcl.TImageList
	{
		/// <summary>
		/// One bit per image slot: a set bit marks an occupied slot and a clear bit marks a slot
		/// free for reuse.
		/// </summary>
		internal TBits Used;
		/// <summary>
		/// Counts occupied slots rather than images stored, because Delete only clears a bit and
		/// leaves the image in place.
		/// </summary>
		internal int FCount;
		
		internal int AllocateIndex()
		{
			int result = default(int);
			// OpenBit gives the first clear bit, or Size when every bit is set; for example, with
			// Size 3 and all bits set it returns 3, base.Add appends slot 3, and Size grows to 4.
			result = Used.OpenBit();
			if (result >= Used.Size)
			{
				result = base.Add(null, null);
				Used.Size = result + 1;
			}
			Used.set_Bits(result, true);
			return result;
		}
		
		[TIdentifier("CreateSize")]
		public TGlyphList(int AWidth, int AHeight, [In] TGlyphList.CreateFlags Flags = TGlyphList.CreateFlags.None) : base(AWidth, AHeight, default(TCustomImageList.__nd949bbf04837c28ed2eea5b7))
		{
			Used = new TBits();
		}
		
		/// <summary>
		/// Used is freed before the base teardown, and the Disposed_ check makes repeated calls do
		/// nothing.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				Used.Free();
				base.Destroy();
				Disposed_ = true;
			}
		}
		
		public new int AddMasked(TBitmap Image, TColor MaskColor)
		{
			int result = default(int);
			result = AllocateIndex();
			// Fills the allocated slot, whether reused or newly appended, with the bitmap, using
			// MaskColor for transparency.
			base.ReplaceMasked(result, Image, MaskColor);
			FCount = FCount + 1;
			return result;
		}
		
		public void Delete(int Index)
		{
			// Only an occupied slot lowers the count, so deleting the same index twice decrements
			// FCount just once.
			if (Used.get_Bits(Index))
			{
				FCount = FCount - 1;
				Used.set_Bits(Index, false);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public int Count
		{
			get
			{
				int result = default(int);
				result = FCount;
				return result;
			}
		}
		
		public TGlyphList(System.ComponentModel.Component AOwner) : base(AOwner)
		{
		}
		
		public enum CreateFlags : byte
		{
			None
		}
	}
}
