namespace MapGeneration.Grid
{
    /// <summary>
    /// This class is to be used in subsequent Region operations on the grid
    /// </summary>
    public class GridRegion
    {
        /// <summary>
        /// Cell origin (i, j) with width w and height h, in cells.
        /// </summary>
        private int i, j, w, h;
    }
}
