/*
 * Describes a view model for editing a title and a description, each with a maximum character
 * count and matching read-only display texts.
 */
namespace OutputCommon.UI
{
    public interface ITitleAndDescriptionViewModel
    {
        int MaxTitleChars { get; }
        string Title { get; set; }
        string TitleText { get; }
        //controls the visibility of the required text.
        string Required { get; }
        int MaxDescriptionChars { get; }
        string Description { get; set; }
        string DescriptionText { get; }
        string DescriptionLimitIndicator { get; }
    }
}
