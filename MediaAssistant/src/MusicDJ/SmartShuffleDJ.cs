/*
 * The "Smart" DJ mode, which hands its probability work to an imported calculation service.
 */
using System.ComponentModel.Composition;
using MediaAssistant.Management;
using MediaAssistant.DAL;
using MediaAssistant.EventArguments;

namespace MediaAssistant.MusicDJ
{
    [Export(typeof (IMusicDJ))]
    public class SmartShuffleDJ : AMusicDJ
    {
        public SmartShuffleDJ()
            : base("Smart")
        {
        }

        [Import]
        private SmartDJProbabilityCalculationService ProbabilityService { get; set; }

        /// <summary>
        /// Passes the playing music and this DJ to the service, where the calculation itself
        /// happens; ProbabilityService must already be imported by MEF.
        /// </summary>
        protected override void CalculateProbability(Music playingMusic)
        {
            ProbabilityService.StartCalculation(playingMusic, this);
        }
    }
}
