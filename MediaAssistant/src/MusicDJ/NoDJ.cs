/*
 * The "Off" DJ mode, which gives every upcoming music a probability of zero.
 */
using System.ComponentModel.Composition;
using MediaAssistant.EventArguments;

namespace MediaAssistant.MusicDJ
{
    [Export(typeof (IMusicDJ))]
    public class NoDJ : AMusicDJ
    {
        public NoDJ()
            : base("Off")
        {
        }

        /// <summary>
        /// Runs over NextMusics on every call; an empty list leaves nothing to change.
        /// </summary>
        protected override void CalculateProbability(DAL.Music playingMusic)
        {
            foreach (var nextMusic in NextMusics)
            {
                nextMusic.Probability = 0;
            }
        }
    }
}
