namespace MotorControl.Core.Enums
{
   /// <summary>
   /// Selects which action a parameter message carries out.
   /// </summary>
   public enum MessageParametersMode
    {
        Get,
        Set,
        Reset,
        Validate,
        RevalidateInputs,
        Default,

        // Names the controls use, grouped by what their case does.
        // Copy the control values into the model:
        SetModelWithControlValues = Get,
        SetModelWithControlValue = Get,
        SetControlValues = Get,
        ControlPull = Get,
        ModelToControls = Get,
        Versus = Get,
        SetState = Get,
        // Fill the controls from the model:
        UpdateData = Set,
        SetModelValues = Set,
        Update = Set,
        UpdatePush = Set,
        ControlsToModel = Set,
        FillGui = Set,
        UpdateState = Set,
        WriteComplete = Set,
        // Reset the controls:
        DefaultState = Reset,
        // Load the default values:
        SetDefaults = Default,
        SetDefaultValues = Default,
        Defaults = Default,
        DefaultSetting = Default,
        SetDefault = Default,
        // Validate the entries:
        ValidateCheck = Validate,
        ValidityStateQuery = Validate,
        SetValidState = Validate,
        // Revalidate the inputs:
        Revalidate = RevalidateInputs,
        SetValidation = RevalidateInputs,
        RevalidationState = RevalidateInputs
    }
}
