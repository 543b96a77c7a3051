/*
 * Contract for a named sequencer over a library data source that starts from the playing music and
 * steps forward or back when allowed.
 */
using MediaAssistant.Data;
using MediaAssistant.DAL;

namespace MediaAssistant.MusicDJ {
	public interface IMusicDJ {
		string Name { get; }
		LibraryDataSource DataSource { set; }
		bool CanMoveNext { get; }
		bool CanMovePrevious { get; }

		void Next();
		void Previous();

		void Initialize(Music playingMusic);
	}
}
