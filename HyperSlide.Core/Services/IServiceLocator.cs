/*
 * Resolves a service instance by its reference type.
 */
namespace HyperSlide.Core.Services
{
    public interface IServiceLocator
    {
        T GetInstance<T>() where T : class;
    }
}
