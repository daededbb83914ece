/*
 * Base component for layout behaviours that recompute when the camera or the screen orientation
 * changes. Top-level instances subscribe to the static notifier events while enabled. They pass
 * each event to themselves and then to the descendant components of this type collected in Awake.
 * Descendants flagged as child dependencies do not subscribe, so they are not updated twice. Every
 * enable also runs both update hooks once with a null notifier, so overrides must accept null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Daltevio
{
	public class TBRelativeAbstract : MonoBehaviour
	{
		public Camera onCamera;
		public bool hasChildrenDependencies;
		public bool isChildDependency;
		
		/// <summary>
		/// Built only when hasChildrenDependencies is set at Awake. Otherwise it stays null, and
		/// the forwarding loops treat that as an empty list.
		/// </summary>
		List<TBRelativeAbstract> _dependencies;
		
		protected virtual void Awake()
		{
			collectDependencies();
			
			if(onCamera == null){
				onCamera = Camera.main;
			}
		}
		
		public void collectDependencies()
		{
			if(hasChildrenDependencies){
				_dependencies = new List<TBRelativeAbstract>();
				// Starts from the children, so this object's own component is not added. The
				// search is depth-first and includes every deeper level.
				recurseCollectDependencies(transform);
			}
		}
		
		void recurseCollectDependencies(Transform t)
		{
			var c = t.childCount;
			var i = 0;
			
			Transform child;
			TBRelativeAbstract dependency;
			
			// The count is taken once per level, so children added later are not picked up unless
			// collectDependencies runs again.
			while(c-- > 0){
				child = t.GetChild(i);
				dependency = child.GetComponent<TBRelativeAbstract>();
				if(dependency != null){
					_dependencies.Add(dependency);					
				}
				
				recurseCollectDependencies(child);
				
				++i;
			}
		}
		
		protected virtual void OnEnable()
		{
            if (!isChildDependency){
                TBCameraChangeNotifier.CameraChangedGlobal += intermediateUpdateCameraChangedCalculations;
                TBOrientationChangeNotifier.OrientationChanged += intermediateUpdateOrientationChangedCalculations;
            }
			
			// Camera hook first, then orientation hook. These direct calls reach only this
			// component, not its dependencies.
			updateCameraChangedCalculations(null);
			updateOrientationChangedCalculations(null);
		}
		
		protected virtual void OnDisable()
		{
            if(!isChildDependency) {
                TBCameraChangeNotifier.CameraChangedGlobal -= intermediateUpdateCameraChangedCalculations;
                TBOrientationChangeNotifier.OrientationChanged -= intermediateUpdateOrientationChangedCalculations;
            }
		}
		
		// Methods to recursively be overridden by derived types:
		
		/**
		 * Standard responders.
		 * Use these for true independent (unparented) classes.
		 */
		
		public void intermediateUpdateCameraChangedCalculations(TBCameraChangeNotifier notifier)
		{
			// A null notifier passes the filter. Events from a notifier watching a different
			// camera are ignored, both here and for the dependencies.
			if(notifier == null || notifier.onCamera == onCamera) {
				updateCameraChangedCalculations(notifier);
			
				if(hasChildrenDependencies){
					TBRelativeAbstract dependency;
					var count = _dependencies == null ? 0 : _dependencies.Count;
					for(var i=0; i < count; ++i){
						dependency = _dependencies[i];
						dependency.updateCameraChangedCalculations(notifier);
					}
				}
			}
		}
		
		public void intermediateUpdateOrientationChangedCalculations(TBOrientationChangeNotifier notifier)
		{
			// Unlike camera events, orientation events are not filtered by camera.
			updateOrientationChangedCalculations(notifier);
			
			if(hasChildrenDependencies){
				TBRelativeAbstract dependency;
				var count = _dependencies == null ? 0 : _dependencies.Count;
				for(var i=0; i < count; ++i){
					dependency = _dependencies[i];
					dependency.updateOrientationChangedCalculations(notifier);
				}
			}
		}
		
		public virtual void updateCameraChangedCalculations(TBCameraChangeNotifier notifier){}
		
		public virtual void updateOrientationChangedCalculations(TBOrientationChangeNotifier notifier){}
	}
}
