/*
 * A dialog that is shown and hidden through the Animator's Shown flag. The close button calls
 * Hide. Hidden is raised from HideAnimationFinished, not from Hide, so listeners hear of it only
 * after that method runs.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class FtueDialogView : MonoBehaviour
    {
        [SerializeField]
        private Button closeButton;

        private Animator animator;

        public FtueDialogView()
        {
            Hidden += delegate {};
        }

        public Action<FtueDialogView> Hidden { get; set; }

        public void Show()
        {
            animator.SetBool("Shown", true);
        }

        public void Hide()
        {
            animator.SetBool("Shown", false);
        }

        private void Awake()
        {
            // Cached here, so Show and Hide require Awake to have run.
            animator = GetComponent<Animator>();
            closeButton.Touched += OnCloseButtonTouched;
        }

        private void HideAnimationFinished()
        {
            Hidden(this);
        }

        private void OnCloseButtonTouched(Button sender)
        {
            Hide();
        }
    }
}
