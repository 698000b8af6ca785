using System.IO.Ports;

namespace Ixsalin.Image {
	public interface IIncamParser {
		//If it's valid, set the out paramter, return return true
		//else, return false
		bool TryParse(IncamData data, out IncamResult incamResult);
	}
}
