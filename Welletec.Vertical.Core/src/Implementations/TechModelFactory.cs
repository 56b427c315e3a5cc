using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Factory for creating an instance of the technological model.
    /// </summary>
    public static class TechModelFactory
    {
        /// <summary>
        /// Creates an instance of the technological model.
        /// </summary>
        /// <param name="data">Technological model data.</param>
        public static ITechModel Load(TechModelDto data)
        {
            // Every failure of the model constructor, such as a missing script library or unknown
            // numerator parent, surfaces from this call.
            return new TechModel(data);
        }
    }
}
