/*
 * Contract through which an implementing object is handed an IObjectPool reference.
 */
namespace Telledex.ObjectPooling
{
	public interface IObjectForPool
	{
		/// <summary>
		/// Setter only, so callers cannot read the pool back through this interface.
		/// </summary>
		IObjectPool objectPool { set; }
	}
}
