/*
 * Pairs an EntryManager with an on/off flag that starts off; Selector draws and exports a manager
 * only while its flag is on.
 */
namespace DotMapper
{
	public class SwitchedManager
	{
		public EntryManager _manager;
		private bool _switch;

		public SwitchedManager(EntryManager manager)
		{
			_manager = manager;
			_switch = false;
		}

		public bool IsEnable()
		{
			return _switch;
		}
		public void Enable()
		{
			_switch = true;
		}
		public void Disable()
		{
			_switch = false;
		}
	}
}
