namespace Valtanix.Core
{
}
