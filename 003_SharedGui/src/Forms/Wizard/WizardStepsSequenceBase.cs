/*
 * Abstract base for a wizard's step order: subclasses return the ordered step types and decide for
 * each type whether to skip it. The owning wizard is attached through Wizard, whose setter is
 * internal, so subclasses outside this assembly can read it but not assign it.
 */
using System;

namespace Dravelin.SharedGui.Forms.Wizard
{
   public abstract class WizardStepsSequenceBase
   {
      #region Abstract Interface

      public abstract Type[]                          StepsSequence { get; }

      public abstract bool                            Skip(Type stepType);

      #endregion // Abstract Interface

      
      #region Fields
      
      private WizardBase                              wizard;

      #endregion // Fields


      #region Construction & Destruction
      
      protected WizardStepsSequenceBase()
      {
      }

      #endregion // Construction & Destruction


      #region Public Properties

      public WizardBase                               Wizard
      {
         get
         {
            return wizard;
         }
         internal set
         {
            wizard = value;
         }
      }
      
      #endregion // Public Properties
   }
}
