namespace cyvania.Class
{
    // SKELETON: the shared-controls work replaces this.
    public class Base64StringConverter
    {
    }
}
