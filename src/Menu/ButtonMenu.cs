/*
 * Makes a button that, when pushed, resets its own state, shows the serialized menu object and has
 * that object's MenuInfoData refresh the menu contents.
 */
using UnityEngine;

namespace Menu
{
  public class ButtonMenu : ButtonAction
  {
    [SerializeField]
    private GameObject _menu_obj;


    // Use this for initialization
    public void Awake()
    {
      base.Awake();
      this.SetActionFunction( new DelegateFunc(PushButton) );
    }
    public void Start()
    {
      base.Start();
    }


    // Update is called once per frame
    public void Update()
    {
      base.Update();
    }


    public void PushButton()
    {
      this.ResetState();

      if( _menu_obj != null )
      {
        _menu_obj.SetActive(true);

        // The menu object must carry a MenuInfoData component, because InitUI is called on it
        // without a null check.
        MenuInfoData obj = _menu_obj.GetComponent<MenuInfoData>();
        obj.InitUI();
      }

    }


  }
}
