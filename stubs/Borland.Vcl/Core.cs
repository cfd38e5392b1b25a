// Stand-in for VCL.NET's TComponent (System.ComponentModel.Component with VCL's ownership, state, notification and virtuals) and TComponent's class helper.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl.Design;

namespace Borland.Delphi
{
	public partial struct LongBool
	{
		// Compared by truth value, so (LongBool)0 == (LongBool)0 and any two non-zero values are equal.
		public static bool operator ==(LongBool a, LongBool b) => (a.FValue != 0) == (b.FValue != 0);
		public override bool Equals(object o) => o is LongBool b && this == b;
		public override int GetHashCode() => FValue != 0 ? 1 : 0;
	}
}

namespace Borland.Vcl
{
	public partial class TComponent : Component
	{
		internal TComponentState FComponentState;
		internal TComponent FOwner;
		internal List<TComponent> FComponents;		// owned components, in creation order
		internal List<TComponent> FFreeNotifies;	// partners told when this one is destroyed (both directions)
		public string Name { get; set; } = "";
		protected internal bool Disposed_;

		public TComponent() { }

		// As VCL: the owner takes the new component into its list (and makes it designing if it is).
		public TComponent(Component AOwner)
		{
			if (AOwner is TComponent o)
				o.InsertComponent(this);
		}

		public TComponentState ComponentState => FComponentState;
		public int ComponentCount => FComponents?.Count ?? 0;

		public void InsertComponent(TComponent AComponent)
		{
			AComponent.FOwner?.RemoveComponent(AComponent);
			(FComponents ??= new List<TComponent>()).Add(AComponent);
			AComponent.FOwner = this;
			if ((FComponentState & TComponentState.csDesigning) != 0)
				AComponent.FComponentState |= TComponentState.csDesigning;
			Notification(AComponent, TOperation.opInsert);
		}

		// The owner (and through the default Notification all its other components) learns of the removal.
		public void RemoveComponent(TComponent AComponent)
		{
			Notification(AComponent, TOperation.opRemove);
			FComponents?.Remove(AComponent);
			AComponent.FOwner = null;
		}

		public Component FindComponent(string AName)
		{
			if (!string.IsNullOrEmpty(AName) && FComponents != null)
				foreach (TComponent c in FComponents)
					if (string.Equals(c.Name, AName, StringComparison.OrdinalIgnoreCase))
						return c;
			return null;
		}

		// Clears csLoading once streaming has set all properties.
		protected internal virtual void Loaded()
		{
			FComponentState &= ~TComponentState.csLoading;
		}

		// As VCL: a removed component is dropped from the free-notification list, and every notification
		// is passed on to the owned components (so siblings learn that one of them goes away).
		protected internal virtual void Notification(Component AComponent, TOperation Operation)
		{
			if (Operation == TOperation.opRemove && AComponent is TComponent c)
				RemoveFreeNotification(c);
			if (FComponents != null)
				for (int i = FComponents.Count - 1; i >= 0; i--)
					if (i < FComponents.Count)
						FComponents[i].Notification(AComponent, Operation);
		}

		// Streaming hook: descendants define extra (non-property) data with Filer.DefineProperty.
		protected internal virtual void DefineProperties(TFiler Filer) { }

		// VCL's destructor: csDestroying first (also on owned components), free-notification partners
		// get opRemove, owned components are freed, then the owner removes (and notifies about) this one.
		public virtual void Destroy()
		{
			if (Disposed_ || FDestroyed)
				return;
			FDestroyed = true;
			Destroying();
			if (FFreeNotifies != null)
				for (int i = FFreeNotifies.Count - 1; i >= 0; i--)
				{
					if (FFreeNotifies == null || i >= FFreeNotifies.Count)
						continue;
					FFreeNotifies[i].Notification(this, TOperation.opRemove);
				}
			FFreeNotifies = null;
			while (FComponents != null && FComponents.Count > 0)
			{
				TComponent c = FComponents[FComponents.Count - 1];
				FComponents.RemoveAt(FComponents.Count - 1);
				c.FOwner = null;
				c.Free();
			}
			FOwner?.RemoveComponent(this);
		}
		bool FDestroyed;

		public void Destroying()
		{
			if ((FComponentState & TComponentState.csDestroying) != 0)
				return;
			FComponentState |= TComponentState.csDestroying;
			if (FComponents != null)
				foreach (TComponent c in FComponents.ToArray())
					c.Destroying();
		}

		// Action targets: the stand-in's components handle no actions themselves.
		public virtual bool ExecuteAction(TBasicAction Action) => false;
		public virtual bool UpdateAction(TBasicAction Action) => false;

		// Disposing a component (e.g. by a container) runs its Delphi destructor.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Destroy();
			base.Dispose(disposing);
		}

		public void FreeNotification(TComponent AComponent)
		{
			// Components with the same owner already hear of each other through the owner.
			if (AComponent == null || (FOwner != null && AComponent.FOwner == FOwner))
				return;
			if (!(FFreeNotifies ??= new List<TComponent>()).Contains(AComponent))
				FFreeNotifies.Add(AComponent);
			if (!(AComponent.FFreeNotifies ??= new List<TComponent>()).Contains(this))
				AComponent.FFreeNotifies.Add(this);
		}

		public void RemoveFreeNotification(TComponent AComponent)
		{
			FFreeNotifies?.Remove(AComponent);
			AComponent?.FFreeNotifies?.Remove(this);
		}
	}

	// TComponent's class helper: what src calls on plain Component references.
	public static partial class TComponentHelper
	{
		public static void FreeNotification(this Component Self, Component AComponent) =>
			(Self as TComponent)?.FreeNotification(AComponent as TComponent);
		public static void RemoveFreeNotification(this Component Self, Component AComponent) =>
			(Self as TComponent)?.RemoveFreeNotification(AComponent as TComponent);
		public static int get_ComponentCount(Component Self) => (Self as TComponent)?.ComponentCount ?? 0;
		public static Component get_Components(Component Self, int Index) => ((TComponent)Self).FComponents[Index];
		public static TComponentState get_ComponentState(Component Self) => (Self as TComponent)?.FComponentState ?? 0;
		public static Component get_Owner(Component Self) => (Self as TComponent)?.FOwner;
	}
}

namespace Borland.Vcl.Design
{
	public partial class TDesignerSelections
	{
		// Kept here from the skeleton (E's Design.cs owns the rest); adds to E's selection list.
		public int Add(MarshalByRefObject Item) { FItems.Add(Item); return FItems.Count - 1; }
	}
}
