// Stand-in for the LWF player (namespace LWF: LWF, Movie, Button). No movie file is read: the root movie's
// timeline holds the events its handlers were set for, in the order they were set, one after another, the
// last one on the last frame; it plays at 30 frames a second and stops on its last frame. A jump to a frame
// past the end lands on the last frame; a jump to a label the stand-in cannot know plays on from where it is.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LWF
{
	/// <summary>イベントを起こしたボタン (タイムラインのイベントでは null)</summary>
	public class Button
	{
	}

	public class Movie
	{
		/// <summary>
		/// Fixed at 30 frames a second here. The real LWF takes its frame rate from the loaded
		/// movie data.
		/// </summary>
		internal const float FRAME_TIME = 1f / 30f;
		internal const int MIN_FRAMES = 30;

		readonly LWF owner;
		internal readonly string instanceName;
		int jumpTo;
		float elapsed;
		internal bool playing;
		internal string label;

		internal Movie(LWF owner, string instanceName)
		{
			this.owner = owner;
			this.instanceName = instanceName;
		}

		public int currentFrame { get; private set; }

		/// <summary>
		/// Child movies always have 30 frames here. In the real LWF, their length comes from the
		/// movie data.
		/// </summary>
		internal int totalFrames { get { return owner.rootMovie == this ? owner.TimelineLength() : MIN_FRAMES; } }

		internal void GotoAndPlay(int frame)
		{
			jumpTo = Mathf.Clamp(frame, 1, totalFrames);
			playing = true;
		}

		internal void GotoAndPlay(string frameLabel)
		{
			label = frameLabel;
			playing = true;
		}

		internal void Exec(float deltaTime)
		{
			if (!playing) return;
			elapsed += deltaTime;
			while (playing && elapsed >= FRAME_TIME)
			{
				elapsed -= FRAME_TIME;
				var next = jumpTo > 0 ? jumpTo : currentFrame + 1;
				jumpTo = 0;
				if (next > totalFrames) { playing = false; break; }
				currentFrame = next;
				owner.EnterFrame(this);
				if (jumpTo == 0 && currentFrame >= totalFrames) playing = false;
			}
		}
	}

	public class LWF
	{
		const int FRAMES_PER_EVENT = 3;

		internal readonly string name;
		readonly Dictionary<string, Movie> movies = new Dictionary<string, Movie>();
		readonly List<string> eventOrder = new List<string>();
		readonly Dictionary<string, List<Action<Movie, Button>>> eventHandlers = new Dictionary<string, List<Action<Movie, Button>>>();
		readonly Dictionary<string, List<Action<Movie>>> enterFrameHandlers = new Dictionary<string, List<Action<Movie>>>();
		readonly Dictionary<string, List<Action<Movie>>> unloadHandlers = new Dictionary<string, List<Action<Movie>>>();

		internal LWF(string name)
		{
			this.name = name;
			rootMovie = GetMovie("_root");
			rootMovie.GotoAndPlay(1);
		}

		public Movie rootMovie { get; private set; }

		internal Movie GetMovie(string instanceName)
		{
			Movie m;
			if (!movies.TryGetValue(instanceName, out m)) movies[instanceName] = m = new Movie(this, instanceName);
			return m;
		}

		internal int TimelineLength() { return Math.Max(Movie.MIN_FRAMES, eventOrder.Count * FRAMES_PER_EVENT); }

		/// <summary>i 番目のイベントのフレーム (最後のイベントが最後のフレーム)</summary>
		int EventFrame(int i) { return (i + 1) * TimelineLength() / eventOrder.Count; }

		internal void AddEventHandler(string eventName, Action<Movie, Button> handler)
		{
			if (!eventHandlers.ContainsKey(eventName))
			{
				eventHandlers[eventName] = new List<Action<Movie, Button>>();
				eventOrder.Add(eventName);
			}
			eventHandlers[eventName].Add(handler);
		}

		/// <summary>load と postLoad はすぐに (ムービーはもうある)、enterFrame は毎フレーム、unload は破棄の時。キーのハンドラは呼ばれない</summary>
		internal void AddMovieEventHandler(string instanceName, Action<Movie> load, Action<Movie> postLoad, Action<Movie> unload, Action<Movie> enterFrame)
		{
			var movie = GetMovie(instanceName);
			Add(enterFrameHandlers, instanceName, enterFrame);
			Add(unloadHandlers, instanceName, unload);
			load?.Invoke(movie);
			postLoad?.Invoke(movie);
		}

		static void Add(Dictionary<string, List<Action<Movie>>> table, string key, Action<Movie> handler)
		{
			if (handler == null) return;
			List<Action<Movie>> list;
			if (!table.TryGetValue(key, out list)) table[key] = list = new List<Action<Movie>>();
			list.Add(handler);
		}

		internal void Exec(float deltaTime)
		{
			foreach (var movie in new List<Movie>(movies.Values)) movie.Exec(deltaTime);
		}

		internal void EnterFrame(Movie movie)
		{
			List<Action<Movie>> handlers;
			if (enterFrameHandlers.TryGetValue(movie.instanceName, out handlers)) foreach (var h in handlers.ToArray()) h(movie);
			if (movie != rootMovie) return;
			for (int i = 0; i < eventOrder.Count; i++)
			{
				if (EventFrame(i) != movie.currentFrame) continue;
				foreach (var h in eventHandlers[eventOrder[i]].ToArray()) h(movie, null);
			}
		}

		internal void Destroy()
		{
			foreach (var pair in unloadHandlers)
			{
				foreach (var h in pair.Value) h(GetMovie(pair.Key));
			}
			unloadHandlers.Clear();
		}
	}
}
