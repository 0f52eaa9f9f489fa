/*
 * Lists the two places a pie chart can put its segment labels.
 */
namespace Charts
{
    public enum Location : byte
    {
        Outside = 0,
        Inside = 1
    }
}
