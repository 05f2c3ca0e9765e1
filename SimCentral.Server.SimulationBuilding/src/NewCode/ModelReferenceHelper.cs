/*
 * Returns a submodel's IModelReference extension. On the first request it creates and attaches a
 * ModelReference, so later calls return that same object.
 */
namespace NewCode
{
    public static class ModelReferenceHelper
    {
        public static IModelReference GetModelReference(this Submodel _this)
        {
            var extension = _this.GetExtension<IModelReference>();

            if (extension == null)
            {
                extension = new ModelReference();
                _this.AddExtension(extension);
            }

            return extension;
        }
    }
}
