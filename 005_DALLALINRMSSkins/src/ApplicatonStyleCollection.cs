/*
 * Builds, on the first read of Styles, one initialized instance each of
 * PeacockBlueApplicationStyle and EnergyYellowApplicationStyle and caches them as a read-only
 * list; these objects are separate from ApplicationStyle.Current.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DALLALIN.RMS.Skins
{
    public sealed class ApplicatonStyleCollection
    {
        private static ReadOnlyCollection<ApplicationStyle> _styles;

        public static ReadOnlyCollection<ApplicationStyle> Styles
        {
            get
            {
                if (_styles == null)
                {
                    var tempStyles = new List<ApplicationStyle>
                        {
                            new PeacockBlueApplicationStyle(),
                            new EnergyYellowApplicationStyle(),
                        };

                    // InitStyles runs before the list is published, so each exposed instance has
                    // already tried all of its Init methods.
                    tempStyles.ForEach(t => t.InitStyles());

                    _styles = tempStyles.AsReadOnly();
                }

                return _styles;
            }
        }
    }
}
