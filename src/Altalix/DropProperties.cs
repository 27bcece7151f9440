using Mmo;

namespace Altalix
{
    /// <summary>
    /// The drop game's settings from the Env properties.
    /// </summary>
    public class DropProperties
    {
        [Inject]
        public IEnvironment environment { get; set; }

        /// <summary>
        /// drop.prize-wheel-enabled; the wheel is shown unless a setting turns it off.
        /// </summary>
        public bool prizeWheelEnabled { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            var value = environment["drop.prize-wheel-enabled"];
            prizeWheelEnabled = value == null || ConvertUtils.SafeConvertTo<bool>(value);
        }
    }
}
