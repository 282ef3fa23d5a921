/*
 * Runs the SearchBar's SearchCommand on every text edit with the new text, so a search runs while
 * the user types rather than only on submit.
 */
using Xamarin.Forms;

namespace LichTiViVN.Behaviors
{
    public class TextChangedBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            base.OnDetachingFrom(bindable);
            // Unsubscribing on detach stops the handler from firing after the behavior is removed.
            bindable.TextChanged -= Bindable_TextChanged;
        }

        /// <summary>
        /// Typing "ab" executes the command twice, with "a" then "ab"; a null command makes each
        /// edit do nothing.
        /// </summary>
        private void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((SearchBar)sender).SearchCommand?.Execute(e.NewTextValue);
        }
    }
}
