/*
 * Declares an empty class with no fields or methods.
 */
namespace MeatQualityInspector.Project.Library.OpenCV
{
    public class VideoController
    {
    }
}
