/*
 * Turns Unity mouse callbacks into a tap event. Pressing over the collider starts a coroutine that
 * waits for the left button to be released, and Touched fires only if the pointer is still over
 * the button; leaving cancels the press. Optional animator bools mirror hover and press, and
 * AnnotationUtilityButton adds a Selectable flag that it pushes to the same animator.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public class AnnotationUtilityButton : Button
  {
    private bool selectable;

    public bool Selectable
    {
      get
      {
        return this.selectable;
      }
      set
      {
        this.selectable = value;
        this.Refresh();
      }
    }

    public void Refresh()
    {
      // Animator is null before Awake or when the object has no Animator component, so Refresh
      // does nothing in those cases.
      if (Animator != null)
      {
        this.Animator.SetBool("Selectable", this.selectable);
      }
    }
  } // AnnotationUtilityButton

  public class Button : MonoBehaviour
  {
    [SerializeField]
    private bool animateDown;

    [SerializeField]
    private bool animateOver;

    private Animator animator;

    private bool over;
    private bool down;

    public Button()
    {
      // A no-op handler lets Touched be invoked without a null check.
      this.Touched += _ => { };
    }

    public Action<Button> Touched { get; set; }
    public Animator Animator { get { return this.animator; } }

    public bool Over
    {
      get
      {
        return this.over;
      }
      set
      {
        if (this.over != value)
        {
          this.over = value;
          if (this.animateOver)
          {
            this.SetAnimatorBool("ButtonOver", this.over);
          }
        }
      }
    }

    public bool Down
    {
      get
      {
        return this.down;
      }
      set
      {
        if (this.down != value)
        {
          this.down = value;
          if (this.animateDown)
          {
            this.SetAnimatorBool("ButtonDown", this.down);
          }

          if (this.down)
          {
            // The coroutine is started by name so StopCoroutine can cancel it by the same name.
            // OnMouseExit clears Down, which stops the wait, so no tap fires after the pointer is
            // dragged off.
            this.StartCoroutine("ListenForMouseUp");
          }
          else
          {
            this.StopCoroutine("ListenForMouseUp");
          }
        }
      }
    }

    private void Awake()
    {
      this.animator = this.GetComponent<Animator>();
    }

    private void OnMouseEnter()
    {
      this.Over = true;
      // Entering with the left button already held counts as a press.
      this.Down = Input.GetMouseButton(0);
    }

    private void OnMouseExit()
    {
      this.Over = false;
      this.Down = false;
    }

    private void OnMouseDown()
    {
      this.Over = true;
      this.Down = true;
    }

    private IEnumerator ListenForMouseUp()
    {
      // The do-while yields at least one frame before it polls the button.
      do
      {
        yield return 0;
      }
      while (Input.GetMouseButton(0));

      this.Down = false;
      if (this.Over)
      {
        this.Touched(this);
      }
    }

    private void SetAnimatorBool(string boolName, bool boolValue)
    {
      if (this.animator != null)
      {
        this.animator.SetBool(boolName, boolValue);
      }
    }
  } // Button
} // ZenteNix.Sudoku
