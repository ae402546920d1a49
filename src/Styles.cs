namespace Styles
{
}
