/*
 * Empty locator class; its constructor sets nothing and it holds no state.
 */
namespace Velvorio.ViewModels
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
        }
    }
}
