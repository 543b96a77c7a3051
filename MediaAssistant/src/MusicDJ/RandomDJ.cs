/*
 * DJ named Random that gives every remaining track the same weight, 1 divided by the count, so
 * with four tracks left each gets 0.25. It is exported as an IMusicDJ.
 */
using System.ComponentModel.Composition;
using MediaAssistant.DAL;
using MediaAssistant.Properties;

namespace MediaAssistant.MusicDJ
{
    [Export(typeof(IMusicDJ))]
    public class RandomDJ : AMusicDJ
    {
        public RandomDJ()
            : base("Random")
        {

        }

        protected override void CalculateProbability(Music playingMusic)
        {
            foreach (var music in NextMusics)
            {
                music.Probability = 1.0 / NextMusics.Count;
            }
        }
    }
}
