namespace RunScript
{
    /// <summary>
    /// Floating window listing the equipment IDs the routine uses; Main fills pnlVariable with one
    /// tile per equipment. It is the variable window under its own name and title: closing only
    /// hides it, so Main can show it again.
    /// </summary>
    public class frmEquipment : frmVariable
    {
        public frmEquipment(Main Parent)
            : base(Parent)
        {
            this.Name = "frmEquipment";
            this.Text = "Equipment";
        }
    }
}
