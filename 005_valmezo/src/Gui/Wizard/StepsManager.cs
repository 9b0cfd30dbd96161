/*
 * Controls the wizard's page order. A fixed sequence of step types is walked forward, and each
 * step is created and initialized once, then cached by type. A stack records only the steps
 * actually shown, so going back returns to the last page that was not skipped. The constructor
 * already advances to the first step, so CurrentStep is valid right after construction.
 */
using System;
using System.Collections.Generic;
using Dravelin.Valmezo.Client.Gui.Wizard.Steps;
using System.Collections;

namespace Dravelin.Valmezo.Client.Gui.Wizard
{
    class StepsManager
    {
        //Do not change anything in this array
        static Type[] StepsSequence =
            new Type[] {
                typeof(WelcomeControl),
                typeof(SourceServerControl),
                typeof(TargetServerControl),
                typeof(SourceDisksControl),
                typeof(MigrationOptionsControl),
                typeof(FinishControl),
            };

        /// <summary>
        /// Holds only displayed steps; the top is CurrentStep.
        /// </summary>
        Stack<StepControl> stepsStack;
        /// <summary>
        /// Maps a step type to its instance, so a revisited step keeps its state and Initialize
        /// runs once per type.
        /// </summary>
        Hashtable stepsCache;

        /// <summary>
        /// Starts at -1 so the first IncrementStep moves to index 0.
        /// </summary>
        int currentStepIndex = -1;

        public StepsManager()
        {
            stepsStack = new Stack<StepControl>();
            stepsCache = new Hashtable();
            IncrementStep();
        }

        /// <summary>
        /// Moves past each step whose TryToSkip returns true and pushes the first one that does
        /// not. TryToSkip is asked again every time a cached step is reached. If every remaining
        /// step skips, the loop stops at the last index without pushing, and CurrentStep stays on
        /// the previous page.
        /// </summary>
        public void IncrementStep()
        {
            while (!LastStep)
            {
                currentStepIndex++;

                StepControl newStep;
                Type newStepType = StepsSequence[currentStepIndex];
                if (stepsCache.Contains(newStepType))
                {
                    newStep = (StepControl)stepsCache[newStepType];
                }
                else
                {
                    newStep = (StepControl)Activator.CreateInstance(newStepType);
                    newStep.Initialize();
                    // The total passed is the last index, which is 5 for six steps.
                    newStep.InitStepsCounter(currentStepIndex, StepsSequence.Length - 1);
                    stepsCache[newStepType] = newStep;
                }

                if (!newStep.TryToSkip())
                {
                    stepsStack.Push(newStep);
                    break;
                }
            }
        }

        /// <summary>
        /// Pops the shown step and re-derives the index from the new top's type, which jumps over
        /// skipped steps. For example, with TargetServerControl skipped, going back from
        /// SourceDisksControl (index 3) returns to SourceServerControl (index 1).
        /// </summary>
        public void DecrementStep()
        {
            if (!FirstStep)
            {
                stepsStack.Pop();
                currentStepIndex = Array.IndexOf(StepsSequence, CurrentStep.GetType());
            }
        }

        public StepControl CurrentStep
        {
            get
            {
                return stepsStack.Peek();
            }
        }

        public bool FirstStep
        {
            get
            {
                return currentStepIndex <= 0;
            }
        }

        public bool LastStep
        {
            get
            {
                return currentStepIndex >= StepsSequence.Length - 1;
            }
        }
    }
}
