namespace BIMStandardsManager.Windows.FilterControls
{
    partial class SpaceElementFilterControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpaceElementFilterControl));
            this.cbOperator = new System.Windows.Forms.ComboBox();
            this.cbFilterName = new System.Windows.Forms.ComboBox();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.lbFilterExpressions = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbFilterValue = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cbOperator
            // 
            this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperator.FormattingEnabled = true;
            resources.ApplyResources(this.cbOperator, "cbOperator");
            this.cbOperator.Name = "cbOperator";
            // 
            // cbFilterName
            // 
            this.cbFilterName.DropDownHeight = 200;
            this.cbFilterName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterName.DropDownWidth = 650;
            this.cbFilterName.FormattingEnabled = true;
            resources.ApplyResources(this.cbFilterName, "cbFilterName");
            this.cbFilterName.Name = "cbFilterName";
            this.cbFilterName.DropDown += new System.EventHandler(this.cbFilterName_DropDown);
            this.cbFilterName.SelectedIndexChanged += new System.EventHandler(this.onFilterExpTypeChanged);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lbFilterExpressions
            // 
            this.lbFilterExpressions.FormattingEnabled = true;
            resources.ApplyResources(this.lbFilterExpressions, "lbFilterExpressions");
            this.lbFilterExpressions.Name = "lbFilterExpressions";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbFilterValue
            // 
            this.cbFilterValue.DropDownWidth = 660;
            this.cbFilterValue.FormattingEnabled = true;
            resources.ApplyResources(this.cbFilterValue, "cbFilterValue");
            this.cbFilterValue.Name = "cbFilterValue";
            // 
            // SpaceElementFilterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbFilterValue);
            this.Controls.Add(this.cbOperator);
            this.Controls.Add(this.cbFilterName);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lbFilterExpressions);
            this.Controls.Add(this.label1);
            this.Name = "SpaceElementFilterControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbOperator;
        private System.Windows.Forms.ComboBox cbFilterName;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ListBox lbFilterExpressions;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbFilterValue;
    }
}
