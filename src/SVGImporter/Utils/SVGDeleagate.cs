/*
 * Checks whether a given handler is among the subscribers of a multicast delegate. Each overload
 * takes a differently typed Action but runs the same loop: it walks the source's invocation list,
 * compares each entry with the handler, and returns false when either argument is null.
 */
using UnityEngine;

namespace SVGImporter.Utils{

	public static class SVGDeleagate {
		/// <summary>
		/// Entries are matched by Delegate equality, which compares target object and method, so a
		/// new delegate made from the same method on the same instance still matches.
		/// </summary>
		public static bool IsRegistered(System.Delegate source, System.Action compare){
			if(source == null || compare == null) return false;
			// The source is an untyped Delegate, so a subscriber list of another delegate type
			// just yields false, since Equals requires matching delegate types.
			System.Delegate[] _delegate = source.GetInvocationList();
			if(_delegate == null || _delegate.Length == 0) return false;
			for(int i = 0; i < _delegate.Length; i++){
				if(_delegate[i].Equals(compare)){
					return true;
				}
			}
			return false;
		}
		
		public static bool IsRegistered<T>(System.Delegate source, System.Action<T> compare){
			if(source == null || compare == null) return false;
			System.Delegate[] _delegate = source.GetInvocationList();
			if(_delegate == null || _delegate.Length == 0) return false;
			for(int i = 0; i < _delegate.Length; i++){
				if(_delegate[i].Equals(compare)){
					return true;
				}
			}
			return false;
		}
		
		public static bool IsRegistered<T1,T2>(System.Delegate source, System.Action<T1,T2> compare){
			if(source == null || compare == null) return false;
			System.Delegate[] _delegate = source.GetInvocationList();
			if(_delegate == null || _delegate.Length == 0) return false;
			for(int i = 0; i < _delegate.Length; i++){
				if(_delegate[i].Equals(compare)){
					return true;
				}
			}
			return false;
		}
		
		public static bool IsRegistered<T1,T2,T3>(System.Delegate source, System.Action<T1,T2,T3> compare){
			if(source == null || compare == null) return false;
			System.Delegate[] _delegate = source.GetInvocationList();
			if(_delegate == null || _delegate.Length == 0) return false;
			for(int i = 0; i < _delegate.Length; i++){
				if(_delegate[i].Equals(compare)){
					return true;
				}
			}
			return false;
		}
		
		public static bool IsRegistered<T1,T2,T3,T4>(System.Delegate source, System.Action<T1,T2,T3,T4> compare){
			if(source == null || compare == null) return false;
			System.Delegate[] _delegate = source.GetInvocationList();
			if(_delegate == null || _delegate.Length == 0) return false;
			for(int i = 0; i < _delegate.Length; i++){
				if(_delegate[i].Equals(compare)){
					return true;
				}
			}
			return false;
		}
	}
}
