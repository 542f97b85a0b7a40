/*
 * Base for scene components. On Awake, each one sets its GameObject name to the name given to its
 * constructor and registers itself with the GameApplication instance, which is fetched lazily and
 * cached. Subclasses must handle the Escape key and may call notifyReady or override onShow and
 * onHide.
 */
using UnityEngine;

public abstract class Scene : MonoBehaviour
{
    private GameApplication _application;
    private string myName;

    public Scene(string name)
    {
        myName = name;
    }

    public GameApplication application
    {
        get
        {
            if (_application == null)
            {
                _application = GameApplication.instance;
            }
            return _application;
        }
    }

    protected virtual void Awake()
    {
        name = myName;
        application.registerScene(this);
    }

    public virtual void onShow()
    {
    }

    public virtual void onHide()
    {
    }

    protected void notifyReady()
    {
        application.notifySceneIsReady();
    }


    public abstract void handleEscKey();
}
