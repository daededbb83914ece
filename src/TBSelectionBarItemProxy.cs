using Daltevio;


public class TBSelectionBarItemProxy : TBSelectionBarItem 
{
  // #region Const
  
  // #endregion Const
    
  // #region Members 
  public UnityEngine.GameObject actualPrefab;
  // #endregion Members
    
  // #region Methods
  
  // #region Unity Flow
  // #endregion Unity Flow
  
  // #endregion Methods    
} // class TBSelectionBarItemProxy
