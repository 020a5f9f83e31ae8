using Microsoft.AspNetCore.Components;

namespace VeldaBex.Portal.Components.Card
{
    /// <summary>
    /// Right-hand card of the landing page: the announcements card with the count of the last 30
    /// days' announcements beside its header.
    /// </summary>
    public class CardInfoNewsLogin : CardInfoNews
    {
        [Parameter]
        public int AnnoucementCount { get; set; }

        protected override int? Count => AnnoucementCount;
    }
}
