// Stand-in for Xamarin.Forms (Core): behaviors, tap gesture recognizers and view animations (FadeTo, AbortAnimation, Easing).
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public abstract class Behavior : BindableObject
    {
        readonly Type associatedType;
        protected Behavior(Type associatedType) { this.associatedType = associatedType; }

        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }

        internal void AttachTo(BindableObject bindable)
        {
            if (!associatedType.IsInstanceOfType(bindable))
                throw new InvalidOperationException($"{GetType().Name} can not be attached to {bindable.GetType().Name}.");
            OnAttachedTo(bindable);
        }

        internal void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }
    }

    // VisualElement.Behaviors: adding attaches, removing detaches.
    sealed class BehaviorCollection : Collection<Behavior>
    {
        readonly BindableObject owner;
        public BehaviorCollection(BindableObject owner) { this.owner = owner; }

        protected override void InsertItem(int index, Behavior item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            item.AttachTo(owner);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].DetachFrom(owner);
            base.SetItem(index, item);
            item.AttachTo(owner);
        }

        protected override void RemoveItem(int index)
        {
            var old = this[index];
            base.RemoveItem(index);
            old.DetachFrom(owner);
        }

        protected override void ClearItems()
        {
            var old = new Behavior[Count];
            CopyTo(old, 0);
            base.ClearItems();
            foreach (var b in old) b.DetachFrom(owner);
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }

        public event EventHandler Tapped;

        // The phone's tap on the view that holds this recognizer (the view is the sender).
        internal void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    // Elements that can be animated (every VisualElement).
    public interface IAnimatable
    {
    }

    // An animation's timing curve; animations jump to their end value here, so no curve is evaluated.
    public class Easing
    {
        Easing() { }

        public static readonly Easing SinInOut = new Easing();
    }

    // Nothing is drawn on the phone, so an animation has no frames to show: it reaches its end value at once
    // (and is never running later, so there is nothing to abort).
    public static class ViewExtensions
    {
        // Completes with false (not cancelled) once Opacity is at the target.
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            view.Opacity = opacity;
            return Task.FromResult(false);
        }
    }

    public static class AnimationExtensions
    {
        // True when an animation of that name was running and has been stopped.
        public static bool AbortAnimation(this IAnimatable self, string handle) => false;
    }
}
