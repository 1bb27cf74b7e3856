// Stand-in for Ninject's activation context (the package is not served): the app's ToMethod
// lambdas take it but use none of its members.
namespace Ninject.Activation
{
    public interface IContext
    {
    }
}
