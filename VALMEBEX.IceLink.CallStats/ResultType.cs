/*
 * Three result codes numbered from one, so default zero matches none.
 */
namespace VALMEBEX.IceLink.CallStats
{
    internal enum ResultType
    {
        Success = 1,
        Error = 2,
        Failed = 3
    }
}
