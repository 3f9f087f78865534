/*
 * Tab button in the cloth shop dialog, driven by Animator bools: Open and Close only start an
 * animation, while isOpen and the tab colour change when OnOpenDone or OnCloseDone run.
 */
using UnityEngine;
using UnityEngine.UI;


public class TabItemBehaviour : MonoBehaviour
{
    public Animator animator;
    public Image image;
    public Color colorSelected;
    public Color colorNormal;
    public bool isOpen = false;
    public DialogClothShopBehaviour dialogClothShop;

    public bool isOpenDefault = false;

    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        // Requests opening again every frame until OnOpenDone clears the flag.
        if (isOpenDefault)
            Open();
    }

    public void OnClick()
    {
        if (isOpen)
            return;
        else
        {
            // Only tabs whose open animation has finished are closed here, since isOpen is set in
            // OnOpenDone.
            TabItemBehaviour[] others = dialogClothShop.listTab;
            for (int i = 0; i < others.Length; i++)
            {
                var record = others[i];
                if(record.isOpen)
                record.Close();
            }
            Open();
        }
    }

    public void Open()
    {
        animator.SetBool("isClose", false);
        animator.SetBool("isOpen", true);
    }

    public void Close()
    {
        animator.SetBool("isOpen", false);
        animator.SetBool("isClose", true);
    }

    public void OnOpenDone()
    {
        image.color = colorSelected;
        isOpen = true;
        if (isOpenDefault)
            isOpenDefault = false;
        animator.SetBool("isOpen", false);
        
    }
    public void OnCloseDone()
    {
        image.color = colorNormal;
        isOpen = false;
        animator.SetBool("isClose", false);
    }



}
