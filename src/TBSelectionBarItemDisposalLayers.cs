using UnityEngine;
using UnityToolbag;


public class TBSelectionBarItemDisposalLayers : MonoBehaviour 
{
  // #region Const
  
  // #endregion Const
    
  // #region Members 
  [Header("Layer and Camera options, can be placed on Area or Individual Items")]
  public Camera worldCamera;
  
  [SortingLayer]
  public int worldSortingLayer;
  
  public Camera disposalCamera;
  
  [SortingLayer]
  public int disposalSortingLayer;

  [Layer]
  public int worldLayer = 1;
  
  [Layer]
  public int disposalLayer = 5;
  // #endregion Members
    
  // #region Methods
  
  // #region Unity Flow
  // #endregion Unity Flow
  
  // #endregion Methods    
} // class TBSelectionBarItemDisposalLayers
