/*
 * View contract for a music list that exposes its selection and scrolls to a given track.
 */
using System.Collections.Generic;
using MefBasic;
using MediaAssistant.DAL;

namespace MediaAssistant.Controls.MusicList {
	public interface IMusicListView : IView {
		IEnumerable<Music> GetSelectedMusics();

		void ScrollIntoView(Music music);
	}
}
