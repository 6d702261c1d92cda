namespace NORRIDOR.Model.Common
{
    /// <summary>
    /// Unique counter for cpi objects
    /// </summary>
    public class CpiId
    {
        public CpiId()
        {
            // This sets the static counter back to 1, so making a new instance restarts numbering.
            CurrentId = 1;
        }

        /// <summary>
        /// Start with 1
        /// </summary>
        /// <returns></returns>
        public static int GetId()
        {
            // The counter is static, so ids keep rising across exports in the same session.
            return CurrentId++;
        }

        private static int CurrentId = 1;
    }
}
