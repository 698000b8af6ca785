/*
 * Extends IRemoteManager with three methods taking a name, two also a host.
 */
namespace BraroTro.Core.App {
	using ValsaRex.Core;

	public interface IManageableRemoteManager : IRemoteManager {
		void SetConnected(string name, string host);

		void SetConnecting(string name);

		void Set(string name, string host);
	}
}
