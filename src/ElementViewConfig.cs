/*
 * Pairs a foundation element with the view component that displays it, both set in the Inspector.
 * BattlefieldViewConfig indexes these pairs by the element's name.
 */
using UnityEngine;

public class ElementViewConfig<FoundationType, ComponentType> : MonoBehaviour where FoundationType : MonoBehaviour where ComponentType : MonoBehaviour
{
    [SerializeField] private FoundationType element;
    public FoundationType Element
    {
        get
        {
            return this.element;
        }
    }

    [SerializeField] private ComponentType elementComponent;
    public ComponentType ElementComponent
    {
        get
        {
            return this.elementComponent;
        }
    }
}
