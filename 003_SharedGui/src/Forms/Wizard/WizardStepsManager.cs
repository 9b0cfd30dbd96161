/*
 * Tracks the wizard's position as an index into the sequence's step types, plus a stack of the
 * step controls actually shown. IncrementStep moves past skipped types and pushes the next step,
 * creating and caching its control on first visit. DecrementStep pops and derives the index again
 * from the type now on top. Cached controls are reused, so what the user entered in a step
 * survives going back and forward.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dravelin.SharedGui.Forms.Wizard
{
    /// <summary>
    /// Walks through the steps of a wizard in the order of its steps sequence, skipping the steps that the
    /// sequence skips; keeps the steps passed so that the user can go back.
    /// </summary>
    internal class WizardStepsManager
    {
        private WizardStepsSequenceBase stepsSequence;
        private Stack<WizardStepControl> stepsStack;
        private Hashtable stepsCache;
        private int currentStepIndex = -1;

        public WizardStepsManager(WizardStepsSequenceBase stepsSequence)
        {
            this.stepsSequence = stepsSequence;
            this.stepsStack = new Stack<WizardStepControl>();
            this.stepsCache = new Hashtable();
            // Puts the first non-skipped step on the stack. With an empty sequence, or every step
            // skipped, the stack stays empty and CurrentStep's Peek throws
            // InvalidOperationException.
            IncrementStep();
        }

        private Type[] StepsSequence
        {
            get { return this.stepsSequence.StepsSequence; }
        }

        public void IncrementStep()
        {
            // If every remaining type is skipped, the loop ends at the last index without pushing,
            // so the previous step stays current while LastStep turns true.
            while (!LastStep)
            {
                currentStepIndex++;

                Type newStepType = StepsSequence[currentStepIndex];
                if (stepsSequence.Skip(newStepType))
                {
                    continue;
                }

                WizardStepControl newStep;
                if (stepsCache.Contains(newStepType))
                {
                    newStep = (WizardStepControl)stepsCache[newStepType];
                }
                else
                {
                    // The true argument allows non-public constructors, and Wizard is set before
                    // Initialize so the step's overrides can use it.
                    newStep = (WizardStepControl)Activator.CreateInstance(newStepType, true);
                    newStep.Wizard = stepsSequence.Wizard;
                    newStep.Initialize();
                    // Counts positions in the whole sequence, skipped ones included, so with four
                    // types and the second skipped the third shows "3 / 4"; set only once, at
                    // creation.
                    newStep.InitStepsCounter(currentStepIndex, StepsSequence.Length - 1);
                    stepsCache[newStepType] = newStep;
                }

                stepsStack.Push(newStep);
                break;
            }
        }

        public void DecrementStep()
        {
            if (!FirstStep)
            {
                stepsStack.Pop();
                // Taking the index from the type passes over any skipped positions between the two
                // steps.
                currentStepIndex = Array.IndexOf(StepsSequence, CurrentStep.GetType());
            }
        }

        public WizardStepControl CurrentStep
        {
            get { return stepsStack.Peek(); }
        }

        public bool FirstStep
        {
            // Counting at most one lets DecrementStep never pop the first step shown.
            get { return stepsStack.Count <= 1; }
        }

        public bool LastStep
        {
            get { return currentStepIndex >= StepsSequence.Length - 1; }
        }
    }
}
